using System.Runtime.Serialization;

namespace Scan2Config.Utility
{
    /// <summary>
    /// How many characters of the payload one barcode of each format carries. The defaults fit in
    /// one barcode of that format.
    /// </summary>
    [DataContract]
    public class Scan2ConfigSettings
    {
        [DataMember]
        public int QRCodeCapacity { get; set; } = 1000;

        [DataMember]
        public int AztecCapacity { get; set; } = 1000;

        [DataMember]
        public int Code128Capacity { get; set; } = 80;

        [DataMember]
        public int DataMatrixCapacity { get; set; } = 1000;

        [DataMember]
        public int PDFCapacity { get; set; } = 500;
    }
}
