/*
 * Describes a property by name and display name, with a ShowInMSG flag defaulting to true.
 */
namespace MSGWriter
{
    internal class PropertyDetails
    {
        public string Name = null;
        public string DisplayName = null;
        public bool ShowInMSG = true;
    }
}
