using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Temperaturdecke.Decke
{
    public static class PDF
    {
        /// <summary>
        /// Asks for the file, then puts each grid as laid out on a page of its own: the calendar
        /// under a heading, the preview, the range legend. Cancelling writes nothing.
        /// </summary>
        public static void ErzeugePdfDaten(FrameworkElement kalender, FrameworkElement vorschau, FrameworkElement bereiche, string jahrMonat, string detailInfo)
        {
            var dlg = new SaveFileDialog
            {
                FileName = $"Temperaturdecke_{jahrMonat}.pdf",
                DefaultExt = ".pdf",
                Filter = "PDF-Dateien (*.pdf)|*.pdf"
            };

            var result = dlg.ShowDialog();
            if (result != true)
                return;

            // The core build has no fonts of its own; under Windows it may use the system's.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            using (var document = new PdfDocument())
            {
                const double rand = 40;
                foreach (var element in new[] { kalender, vorschau, bereiche })
                {
                    var page = document.AddPage();
                    using (var gfx = XGraphics.FromPdfPage(page))
                    using (var image = XImage.FromStream(AlsPng(element)))
                    {
                        var oben = rand;
                        if (element == kalender)
                        {
                            gfx.DrawString($"Temperaturdecke {detailInfo} {jahrMonat}", new XFont("Arial", 14), XBrushes.Black, rand, rand);
                            oben += 30;
                        }

                        var faktor = Math.Min((page.Width.Point - 2 * rand) / image.PointWidth, (page.Height.Point - oben - rand) / image.PointHeight);
                        gfx.DrawImage(image, rand, oben, image.PointWidth * faktor, image.PointHeight * faktor);
                    }
                }

                document.Save(dlg.FileName);
            }
        }

        private static MemoryStream AlsPng(FrameworkElement element)
        {
            // Drawn through a brush, so the element's offset in its window does not shift the image.
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            var stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;
            return stream;
        }
    }
}
