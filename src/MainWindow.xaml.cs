/*
 * Builds a temperature blanket from the entered place and start date, and shows the result as a
 * calendar grid, a striped preview and a list of temperature ranges. The work of fetching and
 * colouring is delegated to Decke. The shared Decke and BereichsDaten objects hold the state.
 * Every edit to the ranges sets DeckenDaten.Erzeugt to false, and AktualisiereBedienelemente then
 * keeps saving and PDF export disabled until the blanket is built or loaded again. Ctrl+wheel zoom
 * scales the preview through one shared ScaleTransform, which PDF_Click resets before rendering
 * calendar, preview and ranges into a document.
 */
using Geolocation;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Temperaturdecke.Decke;
using Brushes = System.Windows.Media.Brushes;
using Path = System.IO.Path;
using Point = System.Windows.Point;

namespace Temperaturdecke
{
    public partial class MainWindow 
    {
        public MainWindow()
        {
            InitializeComponent();
            GridVorschau.LayoutTransform = scaleTransform; 

            // The latest selectable start is one year and five days before today, so a year
            // counted from any selectable start has ended at least five days ago.
            DatePickerStart.DisplayDateEnd = DateTime.Now.AddYears(-1).AddDays(-5);
            DatePickerStart.SelectedDate = new DateTime(2000, 1, 1);
            Decke = new Decke.Decke();
            // DeckenDaten exists from the start, so AktualisiereBedienelemente and the range
            // handlers have an object to read and flag.
            Decke.DeckenDaten = new DeckenDaten();
            BereichsDaten = new BereichsDaten();
            BereichsDaten.SetzeStandardBereichsDaten();
            BereichsListBox.ItemsSource = BereichsDaten;
            // Restores the place from the last successful build, if one was saved.
            StandortLaden();
            AktualisiereBedienelemente();
            // The start counter and last start time are saved on every launch, before deciding
            // whether to show the info.
            var startUpSettings = StartUpInfo.Load();
            startUpSettings.StartCounter++;
            var lastStart = startUpSettings.LastStartDate;
            startUpSettings.LastStartDate = DateTime.Now;
            StartUpInfo.Save(startUpSettings);
            // lastStart is the previous launch's time, read before it is overwritten. On a first
            // launch it is the default DateTime, far more than 30 days back, so the info appears.
            // With ShowInfo off, the info reappears only after a break of over 30 days.
            var showInfo = startUpSettings.ShowInfo || DateTime.Now - lastStart > TimeSpan.FromDays(30);
            // Info_Click opens the dialog modally, so here it blocks the constructor and appears
            // before the main window is shown.
            if (showInfo)
                Info_Click(null, null);
        }

        /// <summary>
        /// Shared by the preview zoom and the PDF export. It is GridVorschau's LayoutTransform, so
        /// scaling changes the space the preview takes up inside the scroll viewer.
        /// </summary>
        private readonly ScaleTransform scaleTransform = new ScaleTransform(1.0, 1.0);

        public BereichsDaten BereichsDaten { get; set; }

        public Decke.Decke Decke { get; set; }

        private void DeckeErstellen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Connectivity is checked first, so an offline user gets a clear message instead of a
            // failed download.
            if (!Misc.Internet.InternetVerfuegbar())
            {
                ShowError("Es ist keine Internetverbindung verfügbar. Datenabruf nicht möglich.");
                return;
            }

            // Without a selected date nothing happens, and no message is shown.
            if (DatePickerStart.SelectedDate == null)
                return;

            var startDate = DatePickerStart.SelectedDate.Value;
            var location = TextBoxOrt.Text;
            try
            {
                // Any exception while building or showing the data is reported below, and
                // StandortSpeichern is then skipped, so only places that produced a blanket are
                // remembered.
                Decke.ErzeugeDeckenDaten(BereichsDaten, startDate, location);
                ZeigeDecke();
                StandortSpeichern();
            }
            catch (Exception ex)
            {
                ShowError("Die Decke konnte nicht erstellt werden: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the place text to Standort.txt in the local app data folder, replacing the
        /// previous content; StandortLaden reads it back at start-up.
        /// </summary>
        private void StandortSpeichern()
        {
            var path = Misc.FileHelper.GetLocalAppDataFolder();
            var fileName = Path.Combine(path, "Standort.txt");
            File.WriteAllText(fileName, TextBoxOrt.Text);
        }

        private void StandortLaden()
        {
            var path = Misc.FileHelper.GetLocalAppDataFolder();
            var fileName = Path.Combine(path, "Standort.txt");
            if (File.Exists(fileName))
                TextBoxOrt.Text = File.ReadAllText(fileName);
        }

        /// <summary>
        /// Refreshes every view from the current DeckenDaten after building or loading, and also
        /// swaps in the ranges held by that data.
        /// </summary>
        private void ZeigeDecke()
        {
            ZeigeStandortDetail(Decke.DeckenDaten.StandortDaten);
            ZeigeKalenderAusDaten(Decke.DeckenDaten.KalenderDaten);
            ZeigeVorschauAusDaten(Decke.DeckenDaten.VorschauDaten);
            AktualisiereBereichsDaten(Decke.DeckenDaten.BereichsDaten);
            AktualisiereBedienelemente();
        }

        private void AktualisiereBedienelemente()
        {
            // Saving and PDF export require generated data; a null Decke or DeckenDaten counts as
            // not generated.
            if (Decke == null
                || Decke.DeckenDaten == null
                || !Decke.DeckenDaten.Erzeugt)
            {
                MenuItemSpeichern.IsEnabled = false;
                MenuItemPDF.IsEnabled = false;
                ButtonPDF.IsEnabled = false;
            }
            else
            {
                MenuItemSpeichern.IsEnabled = true;
                MenuItemPDF.IsEnabled = true;
                ButtonPDF.IsEnabled = true;
            }
        }

        private void AktualisiereBereichsDaten(BereichsDaten bereichsDaten)
        {
            // Replaces the window's range object with the blanket's own ranges and rebinds the
            // list, so later edits act on the ranges stored with the blanket.
            BereichsDaten = bereichsDaten;
            BereichsListBox.ItemsSource = BereichsDaten;
            BereichsDaten.AktualiesiereAnzeige();
        }

        private void ZeigeStandortDetail(StandortDaten standortDaten)
        {
            // Overwrites the place box with the place held in the data, also after loading a file.
            TextBoxOrt.Text = standortDaten.Standort;
            OrtDetailLabel.Content = standortDaten.DetailInfo;
        }

        private void ZeigeVorschauAusDaten(VorschauDaten vorschauDaten)
        {
            // Earlier stripes are removed first; otherwise the new blanket would be drawn over the
            // old one.
            VorschauLoeschen();

            // Each day is one horizontal stroke, stacked without gaps; with a thickness of 2 the
            // 365th stripe starts at y = 728.
            var i = 0;
            var strokeThickness = 2;
            foreach (var item in vorschauDaten)
            {
                var line = new Line()
                {
                    X1 = 0,
                    X2 = 500,
                    Y1 = i * strokeThickness,
                    Y2 = i * strokeThickness,
                    StrokeThickness = strokeThickness,
                    Stroke = new SolidColorBrush(item.Value)
                };
                CanvasDecke.Children.Add(line);
                i++;
            }

            // Forces an immediate layout pass, so the new stripes are measured and shown at once.
            CanvasDecke.InvalidateArrange();
            CanvasDecke.InvalidateMeasure();
            CanvasDecke.UpdateLayout();
        }

        private void VorschauLoeschen()
        {
            CanvasDecke.Children.Clear();
        }

        private void ZeigeKalenderAusDaten(KalenderDaten kalenderDaten)
        {
            // Cells, rows and columns of the earlier calendar are removed first. Definitions are
            // always added and never reused, so old ones would otherwise remain and shift the
            // grid.
            KalenderAnzeigeLoeschen();

            // Keeps the date picker in step with the shown data, which also sets the year and
            // month used in the PDF name.
            DatePickerStart.SelectedDate = kalenderDaten.StartDatum;
            // The grid takes its shape from the array: dimension 0 gives the rows and dimension 1
            // the columns. For example, 3 rows and 4 columns add 12 bordered cells.
            var rows = kalenderDaten.KalenderEintraege.GetLength(0);
            var cols = kalenderDaten.KalenderEintraege.GetLength(1);

            // Set up the columns for the DataGrid
            for (int i = 0; i < cols; i++)
            {
                DataGridKalender.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            }

            // Set up the rows and populate the DataGrid with the 2D array data
            for (int row = 0; row < rows; row++)
            {
                // Add a new row definition for each row in the array
                DataGridKalender.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());

                // Fill the cells for each row
                for (int col = 0; col < cols; col++)
                {
                    var border = new System.Windows.Controls.Border
                    {
                        BorderBrush = Brushes.Black,
                        BorderThickness = new System.Windows.Thickness(1),
                    };
                    var textBlock = new System.Windows.Controls.TextBlock
                    {
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                        TextAlignment = System.Windows.TextAlignment.Center,
                    };

                    var value = kalenderDaten.KalenderEintraege[row, col];
                    textBlock.Text = value.Anzeige;
                    // Each cell shows its entry's Anzeige text on a background in the entry's
                    // Farbe.
                    textBlock.Background = new SolidColorBrush(value.Farbe);

                    border.Child = textBlock;
                    // Position the Border element in the Grid
                    System.Windows.Controls.Grid.SetRow(border, row);
                    System.Windows.Controls.Grid.SetColumn(border, col);

                    DataGridKalender.Children.Add(border);
                }
            }
        }

        private void KalenderAnzeigeLoeschen()
        {
            DataGridKalender.Children.Clear();
            DataGridKalender.RowDefinitions.Clear();
            DataGridKalender.ColumnDefinitions.Clear();
        }

        private void ShowError(string error)
        {
            MessageBox.Show(error, "Fehler");
        }

        private void BereichEntfernen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The clicked button's Tag must be the Bereich of its row; any other value makes the
            // cast throw. Changing the ranges invalidates the generated blanket, so saving and PDF
            // export stay disabled until it is rebuilt.
            var button = (System.Windows.Controls.Button)sender;
            var bereich = (Bereich)button.Tag;
            BereichsDaten.Entfernen(bereich);
            Decke.DeckenDaten.Erzeugt = false;
            AktualisiereBedienelemente();
        }

        private void BereichHinzufuegen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var button = (System.Windows.Controls.Button)sender;
            var bereich = (Bereich)button.Tag;
            // Inserts a new range after the one in the button's Tag; as with removal, the blanket
            // is marked as not generated.
            BereichsDaten.EinfuegenNach(bereich);
            Decke.DeckenDaten.Erzeugt = false;
            AktualisiereBedienelemente();
        }

        private void ScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Without Ctrl the event passes on, and the viewer scrolls normally.
            if (Keyboard.Modifiers == ModifierKeys.Control) // Zoom only when Ctrl is pressed
            {
                // Calculate zoom factor
                double zoomFactor = e.Delta > 0 ? 1.1 : 0.9;
                // Each notch scales by 1.1 up or 0.9 down. These are not inverse: one step in and
                // one step out leaves 1.1 × 0.9 = 0.99.
                scaleTransform.ScaleX *= zoomFactor;
                scaleTransform.ScaleY *= zoomFactor;

                // Marking the event as handled stops the scroll viewer from also scrolling.
                e.Handled = true;

                DeckeScrollViewer.InvalidateVisual();
                DeckeScrollViewer.UpdateLayout();
            }
        }

        private void PDF_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Window size and selected tab are kept, so the finally block can restore them whether
            // or not the export succeeds.
            var width = Width;
            var height = Height;
            var vorschauSelected = TabItemVorschau.IsSelected;
            var kalenderSelected = TabItemKalender.IsSelected;
            try
            {
                // The export renders at zoom 1. The layout handler is called directly, so the
                // preview grid and canvas take the scroll viewer's size before rendering.
                scaleTransform.ScaleX = 1;
                scaleTransform.ScaleY = 1;
                DeckeScrollViewer.InvalidateVisual();
                DeckeScrollViewer.UpdateLayout();
                DeckeScrollViewer_OnLayoutUpdated(null, null);

                // The fixed 1920 × 1200 window gives the exported controls a layout size that does
                // not depend on the user's window size.
                Width = 1920;
                Height = 1200;

                // Selecting each tab in turn and updating layout puts both tab contents through
                // layout before they are rendered.
                TabItemVorschau.IsSelected = true;
                TabItemVorschau.UpdateLayout();
                TabItemKalender.IsSelected = true;
                TabItemVorschau.UpdateLayout();

                // Builds the year-month part of the PDF name, e.g. "2000-01" for the default start
                // date; with no date selected it is just "-".
                var jahrMonat = $"{DatePickerStart.SelectedDate?.ToString("yyyy")}-{DatePickerStart.SelectedDate?.ToString("MM")}";
                Temperaturdecke.Decke.PDF.ErzeugePdfDaten(DataGridKalender, GridVorschau, GridBereiche, jahrMonat,  OrtDetailLabel.Content.ToString());

                TabItemVorschau.IsSelected = true;
                TabItemVorschau.UpdateLayout();
                TabItemKalender.IsSelected = true;
                TabItemVorschau.UpdateLayout();
            }
            catch (Exception)
            {
                // Every failure gives the same generic message; the exception text is not shown.
                ShowError("Die PDF-Datei konnte nicht erzeugt werden.");
            }
            finally
            {
                // Restores whichever tab the user had open before the export, also after a failure.
                TabItemVorschau.IsSelected = vorschauSelected;
                TabItemKalender.IsSelected = kalenderSelected;

                Width = width;
                Height = height;
            }
        }

        

        private void Bereiche_Standard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Resetting to the default ranges also marks the blanket as not generated.
            BereichsDaten.SetzeStandardBereichsDaten();
            Decke.DeckenDaten.Erzeugt = false;
            AktualisiereBedienelemente();
        }

        private void CheckPos_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only checks the place and shows its detail text. Any exception, including one from
            // the lookup itself, is reported as "no data found".
            try
            {
                if (!Misc.Internet.InternetVerfuegbar())
                {
                    ShowError("Es ist keine Internetverbindung verfügbar. Datenabruf nicht möglich.");
                    return;
                }
                CheckLocation();
            }
            catch (Exception)
            {
                ShowError("Für den Ort wurden keine Daten gefunden.");
            }
        }

        private Coordinate CheckLocation()
        {
            // Looks up the coordinate for the text in the place box and shows the detail text
            // returned with it.
            var coordinate = Misc.PosHelper.GetPosFromAddress(TextBoxOrt.Text, out var detailinfo);
            OrtDetailLabel.Content = detailinfo;
            return coordinate;
        }

        private void Neu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears both displays and replaces the blanket. The range list keeps its ranges, and
            // only ClearCount is called on it.
            KalenderAnzeigeLoeschen();
            VorschauLoeschen();
            Decke = new Decke.Decke();
            BereichsDaten.ClearCount();
            AktualisiereBedienelemente();
        }

        private void Beenden_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void Speichern_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog
            {
                FileName = "Decke_1.td",
                DefaultExt = ".td",
                Filter = "Deckendateien (*.td)|*.td"
            };

            var result = dlg.ShowDialog();
            // Nothing is written when the dialog is cancelled; the chosen name is passed to
            // Decke.Save unchanged.
            if (result == true)
            {
                var filename = dlg.FileName;
                Decke.Save(filename);
            }
        }

        private void Laden_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Deckendateien (*.td)|*.td"
            };

            var result = dlg.ShowDialog();
            if (result == true)
            {
                var filename = dlg.FileName;
                // Loading replaces the blanket data, and ZeigeDecke then refreshes all views,
                // including the ranges and the date picker.
                Decke.Load(filename);
                ZeigeDecke();
            }
        }

        private void LoadBereich_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Bereichsdateien (*.tdb)|*.tdb",
            };

            var result = dlg.ShowDialog();
            if (result == true)
            {
                var filename = dlg.FileName;
                // Loads into the existing range object, then rebinds and refreshes the list. The
                // blanket is marked as not generated because its ranges changed.
                BereichsDaten.Load(filename);
                AktualisiereBereichsDaten(BereichsDaten);
                Decke.DeckenDaten.Erzeugt = false;
                AktualisiereBedienelemente();
            }
        }

        private void SaveBereich_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog
            {
                FileName = "TD_Bereich1.tdb",
                DefaultExt = ".tdb",
                Filter = "Bereichsdateien (*.tdb)|*.tdb"
            };

            var result = dlg.ShowDialog();
            if (result == true)
            {
                var filename = dlg.FileName;
                BereichsDaten.Save(filename);
            }
        }

        private void Info_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var infoWindow = new InfoWindow();
            // The dialog is modal, so the caller waits until it is closed.
            infoWindow.ShowDialog();
        }

        private void GridVorschau_OnLayoutUpdated(object sender, EventArgs e)
        {
            
        }

        private void DeckeScrollViewer_OnLayoutUpdated(object sender, EventArgs e)
        {
            // Sizes the preview grid and canvas to the viewer's current size, and is skipped while
            // the viewer has no size yet. PDF_Click calls it directly with null arguments, which
            // it does not use.
            var width = DeckeScrollViewer.ActualWidth;
            var height = DeckeScrollViewer.ActualHeight; 
            if (width > 0 && height > 0)
            {
                GridVorschau.Width = width;
                GridVorschau.Height = height;

                CanvasDecke.Width = width;
                CanvasDecke.Height = height;
                CanvasDecke.InvalidateVisual();
            }
        }
    }
}
