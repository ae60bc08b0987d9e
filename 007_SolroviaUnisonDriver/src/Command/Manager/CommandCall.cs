using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Command.Manager
{
    /// <summary>
    /// Holds all the information for a command received for a node
    /// </summary>
    internal class CommandCall
    {
        /// <summary>
        /// Starts at the current time and is replaced by ActivationTimeAt as soon as the
        /// constructor calls Update.
        /// </summary>
        public DateTime NextActivationTimeAt { get; private set; } = DateTime.UtcNow;

        private static readonly TimeSpan FailedProcessingRetryTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Activation dates at or before this cutoff count as unset, and the change date is used
        /// instead.
        /// </summary>
        private static readonly DateTime MinValueCutoff = new DateTime(2000, 1, 1);

        public CommandCall(int commandPk, int commandTypePk, int? alarmPk, string targetTreePath, int? clientMachinePk, TimeSpan timeToLive, MethodCall methodCall, IEnumerable<MethodCallParam> methodCallParams)
        {
            CommandPk = commandPk;
            CommandTypePk = commandTypePk;
            AlarmPk = alarmPk;
            TargetTreePath = targetTreePath;
            ClientMachinePk = clientMachinePk;
            TimeToLive = timeToLive;
            Update(methodCall, methodCallParams);
        }

        public int CommandPk { get; }

        public int CommandTypePk { get; }

        public int? AlarmPk { get; }

        public string TargetTreePath { get; }

        public int? ClientMachinePk { get; }

        public TimeSpan TimeToLive { get; }

        public int TargetNodePk => methodCall.NodeFk;

        public string CauseText => methodCall.CauseText;

        public string SourceIp => methodCall.SourceIp;

        public int? UserFk => methodCall.UserFk;

        public IUnisonNodeDetail? SourceNode => methodCall.SourceNode?.ExtractNodeDetails();

        public MethodResponseStatus ResponseStatus => (MethodResponseStatus)methodCall.ResponseStatus;

        /// <summary>
        /// For example, an ActivationDate of DateTime.MinValue falls back to ChangeDate.
        /// </summary>
        public DateTime ActivationTimeAt => (methodCall.ActivationDate > MinValueCutoff) ? methodCall.ActivationDate : methodCall.ChangeDate;

        /// <summary>
        /// For example, activation at 10:00:00 with a 30 second TimeToLive expires at 10:00:30; an
        /// infinite TimeToLive never expires.
        /// </summary>
        public DateTime ExpirationTimeAt => CanExpire ? ActivationTimeAt.Add(TimeToLive) : DateTime.MaxValue;

        public bool CanExpire => TimeToLive != System.Threading.Timeout.InfiniteTimeSpan;

        public bool IsProcessing { get; private set; } = false;

        public bool IsInActiveState => ResponseStatus == MethodResponseStatus.None || ResponseStatus == MethodResponseStatus.InProgress;

        private readonly object _processingRequestLock = new object();

        private MethodCall methodCall;

        private List<MethodCallParam> methodCallParams;

        /// <summary>
        /// Updates the command with the latest state availble in the database.
        /// </summary>
        /// <param name="methodCall">The latest command</param>
        /// <param name="methodCallParams">Parameters available for the command available, includes default.</param>
        public void Update(MethodCall methodCall, IEnumerable<MethodCallParam> methodCallParams)
        {
            this.methodCall = methodCall;
            this.methodCallParams = methodCallParams.ToList();
            // Update resets any retry delay, so a fresh database state makes the command available
            // again at its activation time.
            NextActivationTimeAt = ActivationTimeAt;
        }

        /// <summary>
        /// Check if the command processing job has started, if not then next request will return <see langword="true"/>
        /// </summary>
        /// <returns><see langword="true"/> if the processing is able to commence, <see langword="false"/> if the command is already in process.</returns>
        public bool HasProcessingStarted()
        {
            lock (_processingRequestLock)
            {
                if (IsProcessing) return false;
                IsProcessing = true;
                return true;
            }
        }

        /// <summary>
        /// For example, a failure at 12:00:00 makes the command available again from 12:00:10, and
        /// releases the processing claim.
        /// </summary>
        public void SetProcessingAsFailed()
        {
            NextActivationTimeAt = DateTime.UtcNow.Add(FailedProcessingRetryTimeout);
            IsProcessing = false;
        }

        /// <summary>
        /// Check if the command is available for processing.
        /// </summary>
        /// <returns><see langword="true"/> if command can be requesting for processing.</returns>
        public bool IsAvailableForProcessing()
        {
            // Only Submitted commands are offered; InProcess ones count as active but are not
            // handed out again.
            if (ResponseStatus != MethodResponseStatus.None) return false;
            if (NextActivationTimeAt > DateTime.UtcNow) return false;
            if (IsProcessing) return false;
            return true;
        }

        public object? ToCommandDetails(ICommandCreator creator)
        {
            return creator.CreateCommand(methodCall, methodCallParams);
        }
    }
}
