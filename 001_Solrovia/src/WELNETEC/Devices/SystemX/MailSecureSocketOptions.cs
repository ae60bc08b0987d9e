namespace WELNETEC.Devices.SystemX
{
    /// <summary>
    /// How the mail connection uses SSL or TLS. Values 0 to 4 line up with the MailKit
    /// SecureSocketOptions order, so a stored number maps straight across; keep this order when
    /// editing.
    /// </summary>
    public enum MailSecureSocketOptions
    {
        None = 0,           // No SSL or STARTTLS options are used. 
        Auto = 1,           // The connection's use of SSL/TLS is automatically detected based on the port that is used to connect to the server.
        SslOnConnect = 2,   // The connection should use SSL/TLS on ports which are known to be dedicated to SSL/TLS communications. If the server does not support SSL/TLS on these ports, the connection will fail.
        StartTls = 3,       // If the server supports STARTTLS, the connection should use STARTTLS to initiate an SSL/TLS connection.
        StartTlsWhenAvailable = 4,  // If the server supports STARTTLS, the connection should use STARTTLS to initiate an SSL/TLS connection. Otherwise, the connection's security should be left unchanged.
    }
}
