using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace Solrovia.Licensing
{
    /// <summary>
    /// Utility object for reading and writing Unison licenses.
    /// </summary>
    public static class LicensingTools
    {
        private static string currentComputerSignature;

        #region Public Properties

        public static string UnisonLicensePublicKey
        {
            get { return Properties.Resources.LicensePublicKey; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This returns a string signature of this computer.  The string is based
        /// on WMI queries for the computer.
        /// </summary>
        /// <returns>
        /// A string signature of this computer based on WMI queries for this
        /// computer, cached after the first call.
        /// </returns>
        public static string GetComputerSignature()
        {
            // The first non-empty result is kept for the life of the process, so later hardware
            // changes are not seen until restart.
            if (!string.IsNullOrEmpty(currentComputerSignature))
                return currentComputerSignature;

            ManagementScope mScope = new ManagementScope
            {
                Options = new ConnectionOptions
                {
                    EnablePrivileges = true
                }
            };

            ManagementObjectSearcher mQuery = new ManagementObjectSearcher(mScope, new ObjectQuery("SELECT * FROM Win32_OperatingSystem WHERE Primary='True'"));

            string csdrive = string.Empty;
            StringBuilder sb = new StringBuilder();

            // Only the first primary OS entry with a SystemDrive is used.
            foreach (ManagementObject mOperatingsystem in mQuery.Get().Cast<ManagementObject>())
            {
                if (mOperatingsystem["SystemDrive"] != null)
                {
                    csdrive = (string)mOperatingsystem["SystemDrive"];
                    break;
                }
            }

            // If no system drive was found, csdrive stays empty and the query adds no volume
            // serial.
            mQuery.Query = new ObjectQuery("SELECT * FROM Win32_LogicalDisk WHERE DeviceID='" + csdrive + "'");
            foreach (ManagementBaseObject mLogDisk in mQuery.Get())
            {
                if (mLogDisk["VolumeSerialNumber"] != null)
                {
                    sb.Append(mLogDisk["VolumeSerialNumber"]);
                }
            }

            mQuery.Query = new ObjectQuery("SELECT * FROM Win32_Processor");
            // Every processor's id is appended in query order, so the number of processors changes
            // the fingerprint.
            foreach (ManagementObject mProcessor in mQuery.Get().Cast<ManagementObject>())
            {
                if (mProcessor["ProcessorId"] != null)
                {
                    sb.Append(mProcessor["ProcessorId"]);
                }
            }

            // Get the windows product code, or if not available the run-time identifier
            try
            {
                // The fingerprint depends on which branch runs, so a machine that loses or gains
                // this class gets a different signature.
                mQuery.Query = new ObjectQuery("SELECT * FROM Win32_WindowsProductActivation");
                foreach (ManagementObject mProductId in mQuery.Get().Cast<ManagementObject>())
                {
                    if (mProductId["ProductID"] != null)
                    {
                        sb.Append(mProductId["ProductID"]);
                    }
                }
            }
            catch (ManagementException)
            {
                // Some computers do not have the Win32_WindowsProductActivation class (with a
                // product id) - use the SerialNumber (the run-time identifier) instead - which
                // is not so good as different windows installs may have the same run-time id.
                mQuery.Query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                // Reached only if the activation query throws; parts already appended from it
                // remain in the builder.
                foreach (ManagementObject mOperatingsystem in mQuery.Get().Cast<ManagementObject>())
                {
                    if (mOperatingsystem["SerialNumber"] != null)
                    {
                        sb.Append(mOperatingsystem["SerialNumber"]);
                    }
                }
            }
            // Example: the concatenated text is UTF-8 encoded, hashed to 20 bytes with SHA-1 and
            // Base64 encoded into a 28-character string.
            currentComputerSignature = Convert.ToBase64String(new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(sb.ToString())));
            return currentComputerSignature;
        }

        /// <summary>
        /// Reads and verifies a license.
        /// </summary>
        /// <param name="serializedLicense">Signed license xml</param>
        /// <param name="publicKey">The public key; if null the built-in license public key is used.</param>
        /// <returns>
        /// A license object whose status tells whether it has been verified. If the license
        /// cannot be read, an invalid license holding the error is returned.
        /// </returns>
        public static License ReadLicense(string serializedLicense, string publicKey = null)
        {
            try
            {
                // With no key given, the key from the assembly resources is used.
                publicKey = publicKey ?? UnisonLicensePublicKey;

                // Checks a signed xml document
                bool verified = VerifyXml(serializedLicense, publicKey);

                // Load XML
                StringReader strReader = new StringReader(serializedLicense);
                XmlReader reader = XmlReader.Create(strReader);
                // The document is deserialized even when the check fails, so the caller gets the
                // contents and must check Status.
                License lic = (License)new DataContractSerializer(typeof(License)).ReadObject(reader);
                // A false result from the check marks the license Invalid without an error in
                // InvalidStatusError.
                lic.Status = verified ? LicenseStatus.Verified : LicenseStatus.Invalid;

                return lic;
            }
            catch (Exception error)
            {
                // Read failures such as malformed XML, a bad key or a missing or duplicate
                // signature all end here as an Invalid license carrying the error.
                return new License {Status = LicenseStatus.Invalid, InvalidStatusError = error };
            }
        }

        /// <summary>
        /// This function will sign the license using the given private key
        /// </summary>
        /// <param name="license">The license to sign.</param>
        /// <param name="privateKey">A string containing the private key used to sign
        /// the license.</param>
        /// <returns></returns>
        public static string SignLicense(License license, string privateKey)
        {
            // Serialize License
            StringBuilder str = new StringBuilder();
            using (XmlWriter wtrXml = XmlWriter.Create(str))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(License));
                serializer.WriteObject(wtrXml, license);
            }

            return SignXml(str.ToString(), privateKey).OuterXml;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Verifies the message using the given public key.
        /// </summary>
        /// <param name="strSerializedLicense"></param>
        /// <param name="strPublicKey"></param>
        /// <returns></returns>
        private static bool VerifyXml(string strSerializedLicense, string strPublicKey)
        {
            DSACryptoServiceProvider key = new DSACryptoServiceProvider();
            key.FromXmlString(strPublicKey);
            // Whitespace must be kept as in signing, or the digest changes.
            XmlDocument xmlDoc = new XmlDocument { PreserveWhitespace = true };
            xmlDoc.LoadXml(strSerializedLicense);
            // Verify the signature of the signed XML.
            SignedXml signedXml = new SignedXml(xmlDoc);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
            // Exactly one Signature element is accepted; zero or several throw.
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }
            else if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }
            // Load the first <signature> node.  
            signedXml.LoadXml((XmlElement)nodeList[0]);
            // The signature must reference the whole document.
            if (signedXml.SignedInfo.References.Count != 1 ||
                ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
            {
                throw new CryptographicException("Verification failed: The signature does not cover the whole document.");
            }
            // Check the signature and return the result.
            return signedXml.CheckSignature(key);
        }

        private static XmlDocument SignXml(string strSerializedLicense, string strPrivateKey)
        {
            // Sign an XML string and append the signature to the document. This method does not  
            // save the public key within the XML.  The document cannot be verified unless  
            // the verifying code has the key with which it was signed.
            DSACryptoServiceProvider key = new DSACryptoServiceProvider();
            // The key XML must hold the DSA private parameters, or ComputeSignature fails.
            key.FromXmlString(strPrivateKey);
            // Create a new XML document.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };

            // Load the passed XML string.
            doc.LoadXml(strSerializedLicense);

            // Create a SignedXml object.
            SignedXml signedXml = new SignedXml(doc){SigningKey = key };

            // Create a reference to be signed.
            Reference reference = new Reference {Uri = ""};

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            // The enveloped transform leaves the appended signature out of the digest so the
            // document can hold its own signature.
            reference.AddTransform(env);

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save
            // it to an XmlElement object.
            XmlElement xmlDigitalSignature = signedXml.GetXml();

            // Append the element to the XML document.
            doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
            // The signature is the last child of the root element, which VerifyXml finds by tag
            // name.
            return doc;
        }

        #endregion
    }
}
