/*
 * Checks that a license serialized without a signature reads back as invalid and licenses no
 * computer.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Solrovia.Licensing;
using Xunit;

namespace Tests.Licensing
{
    public class LicenseReadingTests
    {
        /// <summary>
        /// The license is written with DataContractSerializer into a string, the text form
        /// ReadLicense takes.
        /// </summary>
        private static string Serialize(License license)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
                new DataContractSerializer(typeof(License)).WriteObject(writer, license);
            return text.ToString();
        }

        /// <summary>
        /// A normal license naming a single server signature. It is never signed.
        /// </summary>
        private static License ProductionLicenseFor(string signature)
        {
            var license = new License(LicenseType.Normal) { CustomerName = "Test" };
            license.ServerIDs.Add(new ComputerID { SignatureString = signature });
            return license;
        }

        [Fact]
        public void UnsignedLicenseIsRefused()
        {
            // Even though "sig" appears in ServerIDs, the missing signature is expected to make
            // the license invalid and the computer unlicensed.
            License read = LicensingTools.ReadLicense(Serialize(ProductionLicenseFor("sig")));

            Assert.Equal(LicenseStatus.Invalid, read.Status);
            Assert.NotNull(read.InvalidStatusError);
            Assert.False(read.IsComputerLicensed("sig"));
        }
    }
}
