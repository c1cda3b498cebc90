/*
 * Shared holder of the localized resource strings that lets bindings switch language at run time.
 * ChangeCulture sets the resource culture, then raises PropertyChanged for "Resources" so that
 * bindings through Current.Resources re-read every string. An unknown culture name shows a warning
 * and raises nothing.
 */
using System;
using System.Windows;
using System.Globalization;
using System.ComponentModel;

namespace TextToSpeechBox
{
    internal class ResourceService : INotifyPropertyChanged
    {
        private ResourceService()
        {
        }

        public static ResourceService Current { get; } = new ResourceService();

        public Properties.Resources Resources { get; } = new Properties.Resources();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created once and reused for every notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs ResourcesPropertyChangedEventArgs
            = new PropertyChangedEventArgs("Resources");

        public void ChangeCulture(string name)
        {
            try
            {
                Properties.Resources.Culture = CultureInfo.GetCultureInfo(name);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetCultureInfo", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            PropertyChanged?.Invoke(this, ResourcesPropertyChangedEventArgs);
        }
    }
}
