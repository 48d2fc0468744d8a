/*
 * Constants for XMP metadata: the application's namespace URI and the WIC query root path.
 */
namespace ElveDex.Imaging.Metadata
{
    public static class Xmp
    {
        public const string ElveDexNamespace = "http://schemas.vendor.example/elvedex/2014/metadata";
        public const string Root = "/ifd/xmp";
    }
}
