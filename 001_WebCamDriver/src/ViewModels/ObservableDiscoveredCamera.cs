/*
 * Turns a discovered camera's IPv4 address, MAC address and model name into bindable properties
 * for the view. The MAC address is normalised once in the constructor, and each setter goes
 * through SetProperty, which notifies listeners only when the value actually changes.
 */
using Prism.Mvvm;
using System;

namespace WebCamDriver.ViewModels
{
    public class ObservableDiscoveredCamera : BindableBase, IEquatable<ObservableDiscoveredCamera>
    {
        private string _macAddress;
        private string _iPv4Address;
        private string _modelName;

        public ObservableDiscoveredCamera(CameraDiscoveryCore.Models.States.DiscoveredCameraInfo src)
        {
            IPv4Address = src.Ipv4Address;
            MacAddress = ConvertMacAddressToDisplayFormat(src.MacAddress);
            ModelName = src.ModelName;
        }

        public string MacAddress
        {
            get => _macAddress;
            set => SetProperty(ref _macAddress, value);
        }
        public string IPv4Address
        {
            get => _iPv4Address;
            set => SetProperty(ref _iPv4Address, value);
        }
        public string ModelName
        {
            get => _modelName;
            set => SetProperty(ref _modelName, value);
        }

        public static string ConvertMacAddressToDisplayFormat(string input)
        {
            // Strips hyphens and uppercases, so "00-1a-2b-3c-4d-5e" becomes "001A2B3C4D5E"; the
            // input must not be null.
            return input.Replace("-", null).ToUpper();
        }
        public override bool Equals(object obj)
        {
            // Any other type, or null, becomes null through the cast and so compares unequal.
            return Equals(obj as ObservableDiscoveredCamera);
        }
        public bool Equals(ObservableDiscoveredCamera other)
        {
            // The properties return their backing fields, so each pair is compared twice with the
            // same result.
            return other != null &&
                   _macAddress == other._macAddress &&
                   _iPv4Address == other._iPv4Address &&
                   _modelName == other._modelName &&
                   MacAddress == other.MacAddress &&
                   IPv4Address == other.IPv4Address &&
                   ModelName == other.ModelName;
        }
        public override int GetHashCode()
        {
            return HashCode.Combine(_macAddress, _iPv4Address, _modelName, MacAddress, IPv4Address, ModelName);
        }
    }
}
