/*
 * Shows the introductory help dialog and keeps its "don't show again" choice in the stored
 * start-up settings. The constructor reads the settings to set the checkbox. Only the close button
 * writes them back, and it also raises the start counter, so closing the window any other way
 * leaves the stored values unchanged. Links in the text are opened by handing their address to the
 * operating system.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Temperaturdecke
{
    public partial class InfoWindow : Window
    {
        public InfoWindow()
        {
            InitializeComponent();
            var startUpSettings = StartUpInfo.Load();

            // The checkbox is the inverse of ShowInfo: checked means the dialog is not opened
            // automatically at start-up.
            NoShowOnStartCheckBox.IsChecked = !startUpSettings.ShowInfo;

            infoText1.Text = "Erstelle mühelos Vorlagen für deine persönlichen Temperaturdecken." + Environment.NewLine +
                          "Gebe deinen Ort ein, wähle das Startdatum und klicke 'Decke erstellen' " + Environment.NewLine +
                          "Die Temperaturdaten werden von einem kostenlosen Dienst aus dem Internet geladen." + Environment.NewLine +
                          "Die 'Decken' können gespeichert, geladen und als PDF zum Ausdrucken exportiert werden." + Environment.NewLine + Environment.NewLine +
                          "Die Temperaturbereiche, Farben und (Woll)-Infos kannst du an deine Wünsche anpassen." + Environment.NewLine +
                          "Auch diese Einstellungen können gespeichert und für eine neue Decke wieder geladen werden.";
        }

        private void ButtonCloseClick(object sender, RoutedEventArgs e)
        {
            var startUpSettings = StartUpInfo.Load();

            startUpSettings.StartCounter++;
            var show = NoShowOnStartCheckBox.IsChecked != true;
            startUpSettings.ShowInfo = show;
            StartUpInfo.Save(startUpSettings);
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // If starting the process fails, the error text is shown and the navigation event
                // stays unhandled.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ein Fehler ist aufgetreten: " + ex.Message);
            }
        }
    }
}
