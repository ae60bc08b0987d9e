/*
 * Indexes 13 mail folder settings, 0 to 12: the SMTP server, sender, credentials, port, SSL
 * option, reply-to, OAuth2 identifiers and certificate trust.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum MailFolderNodeSettings
    {
        SMTPServer = 0,
        From = 1,
        FromName = 2,
        Username = 3,
        Password = 4,
        Port = 5,
        SSLOption = 6,
        ReplyTo = 7,
        ReplyToName = 8,
        UseOAuth2 = 9,
        ClientID = 10,
        TenantID = 11,
        TrustServerCertificate = 12,
    }
}
