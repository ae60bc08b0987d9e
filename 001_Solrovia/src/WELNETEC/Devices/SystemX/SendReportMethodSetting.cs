/*
 * Indexes the send report settings: subject, body, and the receiver key at 2.
 */
namespace WELNETEC.Devices.SystemX
{
	public enum SendReportMethodSetting
	{
		Subject = 0,
		Body = 1,
		ReceiverPk = 2,
	}
}
