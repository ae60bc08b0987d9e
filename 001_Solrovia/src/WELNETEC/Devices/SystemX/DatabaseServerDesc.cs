/*
 * Indexes the two database server settings: the connection string and the main-connection flag.
 */
namespace WELNETEC.Devices.SystemX;

public enum DatabaseServerDesc
{
	ConnectionString = 0,
	IsMainDbConnection = 1,
}
