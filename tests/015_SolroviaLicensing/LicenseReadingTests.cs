using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Solrovia.Licensing;
using Xunit;

namespace Tests.Licensing
{
    public class LicenseReadingTests
    {
        private static string Serialize(License license)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
                new DataContractSerializer(typeof(License)).WriteObject(writer, license);
            return text.ToString();
        }

        private static License ProductionLicenseFor(string signature)
        {
            var license = new License(LicenseType.Normal) { CustomerName = "Test" };
            license.ServerIDs.Add(new ComputerID { SignatureString = signature });
            return license;
        }

        [Fact]
        public void UnsignedLicenseIsRefused()
        {
            License read = LicensingTools.ReadLicense(Serialize(ProductionLicenseFor("sig")));

            Assert.Equal(LicenseStatus.Invalid, read.Status);
            Assert.NotNull(read.InvalidStatusError);
            Assert.False(read.IsComputerLicensed("sig"));
        }

        [Fact]
        public void TamperedSignatureIsRefused()
        {
            string xml = Serialize(ProductionLicenseFor("sig"));
            string signature = "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
                "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" />" +
                "<SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#dsa-sha1\" />" +
                "<Reference URI=\"\"><DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\" />" +
                "<DigestValue>AAAAAAAAAAAAAAAAAAAAAAAAAAA=</DigestValue></Reference></SignedInfo>" +
                "<SignatureValue>AAAA</SignatureValue></Signature>";
            string tampered = xml.Insert(xml.LastIndexOf("</"), signature);

            License read = LicensingTools.ReadLicense(tampered);

            Assert.Equal(LicenseStatus.Invalid, read.Status);
            Assert.False(read.IsComputerLicensed("sig"));
        }
    }
}
