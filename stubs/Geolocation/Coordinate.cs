// Stand-in for the Geolocation package, which NuGet does not serve here: only the Coordinate
// that the program builds from a place and hands to the weather request.
namespace Geolocation
{
    public struct Coordinate
    {
        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
