/*
 * Reports grace-period hours left per server signature from a grace status loaded once at
 * construction. When no grace status exists, the hour maps are empty and no server is valid.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Licensing
{
	public class UnisonServersInfoProvider : IUnisonServersInfoProvider
	{
		private readonly IUnisonDataContext _context;

		private readonly GraceStatus _graceStatus;

		public UnisonServersInfoProvider(IUnisonDataContext context)
		{
			_context = context;
			_graceStatus = GraceStatus.LoadGraceStatus(context);
		}

		public Dictionary<string, int> GetServersLeftHours(List<string> serversSignatureList)
		{
			var result = new Dictionary<string, int>();

			if (_graceStatus == null)
			{
				return result;
			}

			foreach (string sig in serversSignatureList)
			{
				// A signature repeated in the input makes Add throw.
				result.Add(sig, _graceStatus.GetHoursLeft(_context, sig));
			}

			return result;
		}

		public Dictionary<string, int> GetAllServersLeftHours(List<string> serversSignatureList)
		{
			Dictionary<string, int> res = new Dictionary<string, int>();
			if (_graceStatus == null)
			{
				return res;
			}

			res = GetServersLeftHours(serversSignatureList);

			// Servers known to the grace status but absent from the input are added with their
			// stored HoursLeft instead of a value recomputed through GetHoursLeft.
			foreach (var server in _graceStatus.Servers.Where(s => !res.ContainsKey(s.Key)))
			{
				res.Add(server.Key, server.Value.HoursLeft);
			}

			return res;
		}

		public bool IsValidServer(string signature)
		{
			return _graceStatus?.GetServerCurrentStatus(signature) != null;
		}
	}
}
