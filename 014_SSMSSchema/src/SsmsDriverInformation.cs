/*
 * Implements IDriverInfo with a fixed Guid identifier and a display name read from resources.
 */
using System;
using Solrovia.Unison.Common.Schema;

namespace SSMS.Schema
{
	public class SsmsDriverInformation : IDriverInfo
	{
		public Guid Id { get; } = new Guid(0xC1A7BEFB, 0xE486, 0x483E, 0xB6, 0x01, 0x48, 0x6C, 0x8F, 0xFA, 0x0C, 0x2E);

		public string Name => Properties.Resource.SSMSDriver;
	}
}
