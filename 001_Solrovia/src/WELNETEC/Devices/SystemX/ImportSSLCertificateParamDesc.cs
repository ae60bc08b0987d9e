/*
 * Indexes the single SSL certificate import parameter, ImportStatus, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ImportSslCertificateParamDesc
    {
        ImportStatus = 0
    }
}
