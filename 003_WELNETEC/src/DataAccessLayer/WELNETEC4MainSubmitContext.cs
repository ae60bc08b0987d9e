/*
 * Adds new rows to the main SQL Server database, with one private method per entity type. Each
 * method sends a fixed batch through the inherited PerformInsert and then passes the caller's
 * entity and the returned result to IContextEntity.Refresh. Every batch follows the same three
 * steps: declare an @autosync table variable, INSERT one row while capturing OUTPUT INSERTED
 * columns into that variable, and SELECT the captured values back. Values bind by position, so the
 * n-th array element fills @p(n-1), which sits at the same position as its column in the INSERT
 * list. The class keeps no state of its own.
 */
using System;
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using NeoLinq;
using NeoLinq.Backends;
namespace WELNETEC.DataAccessLayer 
{
	/// <summary>
	/// Builds on LinqSubmitContext, whose constructor and PerformInsert do all the database work;
	/// the methods here only supply SQL text and an argument array. Columns left out of an INSERT
	/// list, such as pk, CreateVersion and Version for most tables, get their values on the server.
	/// They reach the entity only through the read-back SELECT at the end of each batch.
	/// </summary>
	class WELNETEC4MainSubmitContext : LinqSubmitContext 
	{
		/// <summary>
		/// Hands the connection and mapping to the base constructor unchanged. The class declares
		/// no fields, so nothing else has to be set up before any Insert method runs.
		/// </summary>
		public WELNETEC4MainSubmitContext(IDbConnection connection, MappingSource mapping) : base(connection, mapping) 
		{
		}
		
		void InsertAccessGroup(AccessGroup obj)
		{
			// OUTPUT INSERTED values go INTO @autosync rather than straight to the client, because
			// SQL Server rejects a bare OUTPUT clause on a table that has enabled triggers, while
			// OUTPUT INTO a table variable is allowed. VALUES supplies one row, so @autosync holds
			// one row and the SELECT returns one. CreateVersion and pk are NOT NULL in @autosync,
			// so a null in either makes the whole batch fail. If PerformInsert throws, the Refresh
			// after it never runs and obj keeps its pre-insert values.
			var r = PerformInsert<AccessGroup>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AccessGroup]([Description], [Folder_fk], [Name], [PrivateUser_fk], [SegmentationProfile_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Description, obj.Folder_fk, obj.Name, obj.PrivateUser_fk, obj.SegmentationProfile_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAccessGroupMember(AccessGroupMember obj)
		{
			var r = PerformInsert<AccessGroupMember>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AccessGroupMember]([AccessGroup_fk], [DoorEnv_fk], [TimeTableIn_fk], [TimeTableOut_fk], [ValidFrom], [ValidUntil])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AccessGroup_fk, obj.DoorEnv_fk, obj.TimeTableIn_fk, obj.TimeTableOut_fk, obj.ValidFrom, obj.ValidUntil});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAccessGroupUser(AccessGroupUser obj)
		{
			var r = PerformInsert<AccessGroupUser>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AccessGroupUser]([AccessGroup_fk], [ManualValidFrom], [ManualValidUntil], [User_fk], [ValidFrom], [ValidUntil])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AccessGroup_fk, obj.ManualValidFrom, obj.ManualValidUntil, obj.User_fk, obj.ValidFrom, obj.ValidUntil});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAccessGroupUserDate(AccessGroupUserDate obj)
		{
			var r = PerformInsert<AccessGroupUserDate>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AccessGroupUserDate]([AccessGroupUser_fk], [OwnerData], [OwnerNode_fk], [ValidFrom], [ValidUntil])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AccessGroupUser_fk, obj.OwnerData, obj.OwnerNode_fk, obj.ValidFrom, obj.ValidUntil});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAccessLog(AccessLog obj)
		{
			// @autosync here has two columns, so the DECLARE, OUTPUT and SELECT lists all shrink
			// to match. Adding CreateVersion to one list without the other two would make the
			// server reject the batch when it runs.
			var r = PerformInsert<AccessLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AccessLog]([AccessDate], [CardName], [CardPK], [EventName], [EventPK], [LogDate], [LogMessage], [NodeLabel], [NodeName], [NodePK], [UserName], [UserPK])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AccessDate, obj.CardName, obj.CardPK, obj.EventName, obj.EventPK, obj.LogDate, obj.LogMessage, obj.NodeLabel, obj.NodeName, obj.NodePK, obj.UserName, obj.UserPK});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarm(Alarm obj)
		{
			// LastChanged and UserState are NOT NULL in @autosync, and Active is a nullable BIT.
			// If a new Alarm row held a null LastChanged or UserState, OUTPUT INTO would fail and
			// so would the insert. All six read-back columns appear in the same order in the
			// DECLARE, OUTPUT and SELECT lists.
			var r = PerformInsert<Alarm>(@"DECLARE @autosync TABLE([Active] BIT, [CreateVersion] BIGINT NOT NULL, [LastChanged] DATETIME NOT NULL, [pk] INT NOT NULL, [UserState] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Alarm]([AckDate], [AckOperatorName], [AckOperatorPK], [AckSourceIP], [ActivatedDate], [AlarmFlags], [AlarmQueue_fk], [AlarmType_fk], [CloseDate], [CloseOperatorName], [CloseOperatorPK], [CloseSourceIP], [Cookie], [DeAckDate], [DeAckOperatorName], [DeAckOperatorPK], [DeAckSourceIP], [DeactivatedDate], [EventText], [EventValue], [IsCommandInit], [Priority], [ReactivatedDate], [RecycleCount], [ResetDate], [ResetOperatorName], [ResetOperatorPK], [ResetSourceIP], [SourceDate], [SourceOperatorPK], [SourcePersonName], [SourceUserPK], [TakeOverDate], [TakeOverOperatorName], [TakeOverOperatorPK], [TakeOverSourceIP], [Term_fk], [TestMode])
OUTPUT INSERTED.[Active], INSERTED.[CreateVersion], INSERTED.[LastChanged], INSERTED.[pk], INSERTED.[UserState], INSERTED.[Version] INTO @autosync([Active], [CreateVersion], [LastChanged], [pk], [UserState], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28, @p29, @p30, @p31, @p32, @p33, @p34, @p35, @p36, @p37);
SELECT [t0].[Active], [t0].[CreateVersion], [t0].[LastChanged], [t0].[pk], [t0].[UserState], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AckDate, obj.AckOperatorName, obj.AckOperatorPK, obj.AckSourceIP, obj.ActivatedDate, obj.AlarmFlags, obj.AlarmQueue_fk, obj.AlarmType_fk, obj.CloseDate, obj.CloseOperatorName, obj.CloseOperatorPK, obj.CloseSourceIP, obj.Cookie, obj.DeAckDate, obj.DeAckOperatorName, obj.DeAckOperatorPK, obj.DeAckSourceIP, obj.DeactivatedDate, obj.EventText, obj.EventValue, obj.IsCommandInit, obj.Priority, obj.ReactivatedDate, obj.RecycleCount, obj.ResetDate, obj.ResetOperatorName, obj.ResetOperatorPK, obj.ResetSourceIP, obj.SourceDate, obj.SourceOperatorPK, obj.SourcePersonName, obj.SourceUserPK, obj.TakeOverDate, obj.TakeOverOperatorName, obj.TakeOverOperatorPK, obj.TakeOverSourceIP, obj.Term_fk, obj.TestMode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmAction(AlarmAction obj)
		{
			var r = PerformInsert<AlarmAction>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmAction]([ActionFlags], [Alarm_fk], [AutoActionPK], [DelaySeconds], [ExecutedDate], [Method_fk], [Name], [Node_fk], [Priority], [RequireConfirmation], [Symbol_fk], [TriggerCode])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActionFlags, obj.Alarm_fk, obj.AutoActionPK, obj.DelaySeconds, obj.ExecutedDate, obj.Method_fk, obj.Name, obj.Node_fk, obj.Priority, obj.RequireConfirmation, obj.Symbol_fk, obj.TriggerCode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmActionLog(AlarmActionLog obj)
		{
			// Because pk is supplied, the pk read back is the value that was stored from @p9. Only
			// Version among the returned columns is set on the server.
			var r = PerformInsert<AlarmActionLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmActionLog]([ActionFlags], [AlarmLog_fk], [ExecutedDate], [LogDate], [MethodName], [MethodPK], [Name], [NodeName], [NodePK], [pk], [Priority], [TriggerCode])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActionFlags, obj.AlarmLog_fk, obj.ExecutedDate, obj.LogDate, obj.MethodName, obj.MethodPK, obj.Name, obj.NodeName, obj.NodePK, obj.Pk, obj.Priority, obj.TriggerCode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmActionParam(AlarmActionParam obj)
		{
			var r = PerformInsert<AlarmActionParam>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmActionParam]([AlarmAction_fk], [MethodParamDesc_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmAction_fk, obj.MethodParamDesc_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmActionParamLog(AlarmActionParamLog obj)
		{
			var r = PerformInsert<AlarmActionParamLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmActionParamLog]([AlarmActionLog_fk], [LogDate], [MethodParamDescPK], [pk], [Value])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmActionLog_fk, obj.LogDate, obj.MethodParamDescPK, obj.Pk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmDetailLog(AlarmDetailLog obj)
		{
			var r = PerformInsert<AlarmDetailLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmDetailLog]([ActionName], [AlarmActionPK], [AlarmPK], [LogDate], [LogFlags], [LogType], [NewState], [OperatorName], [OperatorPK], [PrevState], [SourceIP])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActionName, obj.AlarmActionPK, obj.AlarmPK, obj.LogDate, obj.LogFlags, obj.LogType, obj.NewState, obj.OperatorName, obj.OperatorPK, obj.PrevState, obj.SourceIP});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmLog(AlarmLog obj)
		{
			// The SQL is a plain string, so a mismatch between the 39 placeholders and the 39
			// array entries would surface only when the batch runs, not at compile time.
			var r = PerformInsert<AlarmLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmLog]([AckDate], [AckOperatorName], [AckOperatorPK], [AckSourceIP], [ActivatedDate], [AlarmQueueName], [AlarmQueuePK], [AlarmTypeName], [AlarmTypePK], [CloseDate], [CloseOperatorName], [CloseOperatorPK], [CloseSourceIP], [DeactivatedDate], [EventName], [EventPK], [EventText], [EventValue], [LogDate], [NodeDescription], [NodeLabel], [NodeName], [NodePK], [pk], [Priority], [RecycleCount], [ResetDate], [ResetOperatorName], [ResetOperatorPK], [ResetSourceIP], [SourceDate], [SourceOperatorPK], [SourcePersonName], [SourceUserPK], [TakeOverDate], [TakeOverOperatorName], [TakeOverOperatorPK], [TakeOverSourceIP], [TestMode])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28, @p29, @p30, @p31, @p32, @p33, @p34, @p35, @p36, @p37, @p38);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AckDate, obj.AckOperatorName, obj.AckOperatorPK, obj.AckSourceIP, obj.ActivatedDate, obj.AlarmQueueName, obj.AlarmQueuePK, obj.AlarmTypeName, obj.AlarmTypePK, obj.CloseDate, obj.CloseOperatorName, obj.CloseOperatorPK, obj.CloseSourceIP, obj.DeactivatedDate, obj.EventName, obj.EventPK, obj.EventText, obj.EventValue, obj.LogDate, obj.NodeDescription, obj.NodeLabel, obj.NodeName, obj.NodePK, obj.Pk, obj.Priority, obj.RecycleCount, obj.ResetDate, obj.ResetOperatorName, obj.ResetOperatorPK, obj.ResetSourceIP, obj.SourceDate, obj.SourceOperatorPK, obj.SourcePersonName, obj.SourceUserPK, obj.TakeOverDate, obj.TakeOverOperatorName, obj.TakeOverOperatorPK, obj.TakeOverSourceIP, obj.TestMode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmNoteLog(AlarmNoteLog obj)
		{
			var r = PerformInsert<AlarmNoteLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmNoteLog]([AlarmNoteDate], [AlarmNoteText], [AlarmPk], [OperatorName], [OperatorPk])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmNoteDate, obj.AlarmNoteText, obj.AlarmPk, obj.OperatorName, obj.OperatorPk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmQueue(AlarmQueue obj)
		{
			var r = PerformInsert<AlarmQueue>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmQueue]([AudioData], [AudioFileName], [Node_fk], [PlayType])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AudioData, obj.AudioFileName, obj.Node_fk, obj.PlayType});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmType(AlarmType obj)
		{
			var r = PerformInsert<AlarmType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmType]([AcknowledgedColor], [AlarmQueue_fk], [AutoAck], [AutoClose], [AutoGraphic], [AutoReset], [ClosableColor], [Description], [Enabled], [Folder_fk], [Instruction], [Name], [NewColor], [Priority], [RecycleMode], [ReservedID], [ResettableColor], [SegmentationProfile_fk], [TestAlarmQueue_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AcknowledgedColor, obj.AlarmQueue_fk, obj.AutoAck, obj.AutoClose, obj.AutoGraphic, obj.AutoReset, obj.ClosableColor, obj.Description, obj.Enabled, obj.Folder_fk, obj.Instruction, obj.Name, obj.NewColor, obj.Priority, obj.RecycleMode, obj.ReservedID, obj.ResettableColor, obj.SegmentationProfile_fk, obj.TestAlarmQueue_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAlarmTypeLimit(AlarmTypeLimit obj)
		{
			var r = PerformInsert<AlarmTypeLimit>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AlarmTypeLimit]([AlarmType_fk], [Term_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmType_fk, obj.Term_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibility(AreaOfResponsibility obj)
		{
			var r = PerformInsert<AreaOfResponsibility>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibility]([IsCatchAll], [Node_fk], [RequiredOperators])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.IsCatchAll, obj.Node_fk, obj.RequiredOperators});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityExpression(AreaOfResponsibilityExpression obj)
		{
			// OUTPUT captures only pk, and the final SELECT joins @autosync back to the table on
			// pk to read CreateVersion, TreePath and Version from the stored row. Reading the
			// table instead of OUTPUT returns those columns as they stand after the whole INSERT
			// statement has finished. If no stored row matches the captured pk, the join returns
			// no row.
			var r = PerformInsert<AreaOfResponsibilityExpression>(@"DECLARE @autosync TABLE([pk] INT NOT NULL);
INSERT INTO [dbo].[AreaOfResponsibilityExpression]([AlarmType_fk], [AreaOfResponsibility_fk], [Comparator], [ComparisonValue], [NodePropertyDefinition_fk], [Parent_fk], [Type])
OUTPUT INSERTED.[pk] INTO @autosync([pk])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6);
SELECT [t1].[CreateVersion], [t1].[pk], [t1].[TreePath], [t1].[Version] FROM @autosync AS [t0]
INNER JOIN [dbo].[AreaOfResponsibilityExpression] AS [t1] ON [t0].[pk] = [t1].[pk];", new object[]{obj.AlarmType_fk, obj.AreaOfResponsibility_fk, obj.Comparator, obj.ComparisonValue, obj.NodePropertyDefinition_fk, obj.Parent_fk, obj.Type});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityFailover(AreaOfResponsibilityFailover obj)
		{
			var r = PerformInsert<AreaOfResponsibilityFailover>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityFailover]([AreaOfResponsibility_fk], [HostMachine_fk], [OperatorGroup_fk], [Priority])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibility_fk, obj.HostMachine_fk, obj.OperatorGroup_fk, obj.Priority});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityFilter(AreaOfResponsibilityFilter obj)
		{
			var r = PerformInsert<AreaOfResponsibilityFilter>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityFilter]([AreaOfResponsibility_fk], [Name], [RowId])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibility_fk, obj.Name, obj.RowId});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityFilterAlarmType(AreaOfResponsibilityFilterAlarmType obj)
		{
			var r = PerformInsert<AreaOfResponsibilityFilterAlarmType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityFilterAlarmType]([AlarmType_fk], [AreaOfResponsibility_fk], [AreaOfResponsibilityFilter_fk], [FilterRowIdFlags])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmType_fk, obj.AreaOfResponsibility_fk, obj.AreaOfResponsibilityFilter_fk, obj.FilterRowIdFlags});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityFilterParam(AreaOfResponsibilityFilterParam obj)
		{
			var r = PerformInsert<AreaOfResponsibilityFilterParam>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityFilterParam]([AreaOfResponsibilityFilter_fk], [Condition], [Detail], [Operation], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibilityFilter_fk, obj.Condition, obj.Detail, obj.Operation, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityLog(AreaOfResponsibilityLog obj)
		{
			var r = PerformInsert<AreaOfResponsibilityLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityLog]([AreaOfResponsibilityName], [AreaOfResponsibilityPK], [LogDate], [LogType], [SourceMachineName], [SourceMachinePK], [SourceOperatorName], [SourceOperatorPK], [TargetMachineName], [TargetMachinePK], [TargetOperatorName], [TargetOperatorPK], [TargetSubscriberPK])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibilityName, obj.AreaOfResponsibilityPK, obj.LogDate, obj.LogType, obj.SourceMachineName, obj.SourceMachinePK, obj.SourceOperatorName, obj.SourceOperatorPK, obj.TargetMachineName, obj.TargetMachinePK, obj.TargetOperatorName, obj.TargetOperatorPK, obj.TargetSubscriberPK});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityMember(AreaOfResponsibilityMember obj)
		{
			var r = PerformInsert<AreaOfResponsibilityMember>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityMember]([AreaOfResponsibility_fk], [FilterRowIdFlags], [Node_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibility_fk, obj.FilterRowIdFlags, obj.Node_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAreaOfResponsibilityOperator(AreaOfResponsibilityOperator obj)
		{
			var r = PerformInsert<AreaOfResponsibilityOperator>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AreaOfResponsibilityOperator]([AreaOfResponsibility_fk], [IsResponsible], [Subscriber_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibility_fk, obj.IsResponsible, obj.Subscriber_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAutoAction(AutoAction obj)
		{
			var r = PerformInsert<AutoAction>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AutoAction]([ActionFlags], [AlarmType_fk], [DelaySeconds], [LimitTerm_fk], [Method_fk], [Name], [Node_fk], [Priority], [RequireConfirmation], [Symbol_fk], [TriggerCode], [TriggerMethod_fk], [TriggerNode_fk], [TriggerTerm_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActionFlags, obj.AlarmType_fk, obj.DelaySeconds, obj.LimitTerm_fk, obj.Method_fk, obj.Name, obj.Node_fk, obj.Priority, obj.RequireConfirmation, obj.Symbol_fk, obj.TriggerCode, obj.TriggerMethod_fk, obj.TriggerNode_fk, obj.TriggerTerm_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertAutoActionParam(AutoActionParam obj)
		{
			var r = PerformInsert<AutoActionParam>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[AutoActionParam]([AutoAction_fk], [MethodParamDesc_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AutoAction_fk, obj.MethodParamDesc_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertCalendar(Calendar obj)
		{
			var r = PerformInsert<Calendar>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Calendar]([IsDefault], [Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.IsDefault, obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertCard(Card obj)
		{
			// LastChanged is read back as a NOT NULL DATETIME next to the usual three columns. The
			// server must give each new Card a LastChanged value, or the OUTPUT INTO, and with it
			// the insert, fails.
			var r = PerformInsert<Card>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [LastChanged] DATETIME NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Card]([BinaryCardData], [CardLayout_fk], [CardNumber], [CardProfile_fk], [Comment], [InvalidAttempts], [MiscNumber], [Name], [Status], [SystemNumber], [User_fk], [VersionNumber], [XmlData])
OUTPUT INSERTED.[CreateVersion], INSERTED.[LastChanged], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [LastChanged], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12);
SELECT [t0].[CreateVersion], [t0].[LastChanged], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.BinaryCardData, obj.CardLayout_fk, obj.CardNumber, obj.CardProfile_fk, obj.Comment, obj.InvalidAttempts, obj.MiscNumber, obj.Name, obj.Status, obj.SystemNumber, obj.User_fk, obj.VersionNumber, obj.XmlData});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertCardLayout(CardLayout obj)
		{
			var r = PerformInsert<CardLayout>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[CardLayout]([FileData], [FileType], [Folder_fk], [Name], [PhotoIndex], [SegmentationProfile_fk], [SignatureIndex])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.FileData, obj.FileType, obj.Folder_fk, obj.Name, obj.PhotoIndex, obj.SegmentationProfile_fk, obj.SignatureIndex});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertCardProfile(CardProfile obj)
		{
			var r = PerformInsert<CardProfile>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[CardProfile]([Folder_fk], [Name], [SegmentationProfile_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Folder_fk, obj.Name, obj.SegmentationProfile_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertCardProfileField(CardProfileField obj)
		{
			var r = PerformInsert<CardProfileField>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[CardProfileField]([CardProfile_fk], [FieldData], [FieldLength], [FieldType], [InputFormat], [StartPos])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.CardProfile_fk, obj.FieldData, obj.FieldLength, obj.FieldType, obj.InputFormat, obj.StartPos});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertCause(Cause obj)
		{
			var r = PerformInsert<Cause>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Cause]([Description], [Name], [Type])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Description, obj.Name, obj.Type});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertClientConfig(ClientConfig obj)
		{
			var r = PerformInsert<ClientConfig>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[ClientConfig]([ConfigID], [Operator_fk], [OperatorGroup_fk], [OperatorGroupMember_fk], [XmlData])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ConfigID, obj.Operator_fk, obj.OperatorGroup_fk, obj.OperatorGroupMember_fk, obj.XmlData});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertClientRole(ClientRole obj)
		{
			var r = PerformInsert<ClientRole>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[ClientRole]([ClientID], [Name], [Operator_fk], [ScreenShot], [SegmentationProfile_fk], [XmlData])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ClientID, obj.Name, obj.Operator_fk, obj.ScreenShot, obj.SegmentationProfile_fk, obj.XmlData});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDatabaseServer(DatabaseServer obj)
		{
			var r = PerformInsert<DatabaseServer>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DatabaseServer]([ArchiveDays], [ArchivePath], [ArchiveTime], [AutoArchive], [AutoLogBackup], [AutoMainBackup], [DatabaseId], [IsDefault], [LiveLogDays], [LogBackupDays], [LogBackupPath], [LogBackupTime], [LogConnectionString], [MainBackupDays], [MainBackupPath], [MainBackupTime], [MainConnectionString], [MountNewArchives], [MoveLogsMinutes], [Node_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ArchiveDays, obj.ArchivePath, obj.ArchiveTime, obj.AutoArchive, obj.AutoLogBackup, obj.AutoMainBackup, obj.DatabaseId, obj.IsDefault, obj.LiveLogDays, obj.LogBackupDays, obj.LogBackupPath, obj.LogBackupTime, obj.LogConnectionString, obj.MainBackupDays, obj.MainBackupPath, obj.MainBackupTime, obj.MainConnectionString, obj.MountNewArchives, obj.MoveLogsMinutes, obj.Node_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDayType(DayType obj)
		{
			var r = PerformInsert<DayType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DayType]([DesignerGroup], [Name], [WeekDayID])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DesignerGroup, obj.Name, obj.WeekDayID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDbVersion(DbVersion obj)
		{
			var r = PerformInsert<DbVersion>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DbVersion]([DatabaseServer_fk], [SourceDate], [SyncVersion])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DatabaseServer_fk, obj.SourceDate, obj.SyncVersion});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDevice(Device obj)
		{
			var r = PerformInsert<Device>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Device]([Calendar_fk], [CleanupTime], [DebugLevel], [DebugToFile], [DeviceType_fk], [EnableCleanup], [Enabled], [EnableTransmissionLog], [KeepLogs], [TermTemplate_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Calendar_fk, obj.CleanupTime, obj.DebugLevel, obj.DebugToFile, obj.DeviceType_fk, obj.EnableCleanup, obj.Enabled, obj.EnableTransmissionLog, obj.KeepLogs, obj.TermTemplate_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDeviceFailover(DeviceFailover obj)
		{
			var r = PerformInsert<DeviceFailover>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DeviceFailover]([AutoFailBack], [Device_fk], [DeviceServer_fk], [Enabled], [Priority])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AutoFailBack, obj.Device_fk, obj.DeviceServer_fk, obj.Enabled, obj.Priority});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDeviceServer(DeviceServer obj)
		{
			var r = PerformInsert<DeviceServer>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DeviceServer]([IsDefault], [Node_fk], [TimeoutSeconds])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.IsDefault, obj.Node_fk, obj.TimeoutSeconds});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDeviceType(DeviceType obj)
		{
			var r = PerformInsert<DeviceType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DeviceType]([DeviceTypeID], [ExePath], [ExeVersion], [Name], [TypeClass])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DeviceTypeID, obj.ExePath, obj.ExeVersion, obj.Name, obj.TypeClass});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertDeviceTypeResource(DeviceTypeResource obj)
		{
			var r = PerformInsert<DeviceTypeResource>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[DeviceTypeResource]([Checksum], [DeviceType_fk], [FileData], [Flags], [Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Checksum, obj.DeviceType_fk, obj.FileData, obj.Flags, obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertEvent(Event obj)
		{
			var r = PerformInsert<Event>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Event]([DefaultValue], [DesignerGroup], [DeviceType_fk], [EventFlags], [EventGlobalType], [EventID], [Icon_fk], [ModePriority], [Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DefaultValue, obj.DesignerGroup, obj.DeviceType_fk, obj.EventFlags, obj.EventGlobalType, obj.EventID, obj.Icon_fk, obj.ModePriority, obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertEventValueDesc(EventValueDesc obj)
		{
			var r = PerformInsert<EventValueDesc>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[EventValueDesc]([Event_fk], [Icon_fk], [Name], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Event_fk, obj.Icon_fk, obj.Name, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertFolder(Folder obj)
		{
			// As in InsertAreaOfResponsibilityExpression, OUTPUT captures pk alone and the join
			// reads CreateVersion, TreePath and Version from the stored Folder row. TreePath is
			// not in the INSERT list, so its value comes from the server.
			var r = PerformInsert<Folder>(@"DECLARE @autosync TABLE([pk] INT NOT NULL);
INSERT INTO [dbo].[Folder]([Name], [ObjectType], [Parent_fk], [ViewID])
OUTPUT INSERTED.[pk] INTO @autosync([pk])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t1].[CreateVersion], [t1].[pk], [t1].[TreePath], [t1].[Version] FROM @autosync AS [t0]
INNER JOIN [dbo].[Folder] AS [t1] ON [t0].[pk] = [t1].[pk];", new object[]{obj.Name, obj.ObjectType, obj.Parent_fk, obj.ViewID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGlobalSetting(GlobalSetting obj)
		{
			var r = PerformInsert<GlobalSetting>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[GlobalSetting]([SettingID], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.SettingID, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGraphicLayerType(GraphicLayerType obj)
		{
			var r = PerformInsert<GraphicLayerType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[GraphicLayerType]([Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGraphicObject(GraphicObject obj)
		{
			var r = PerformInsert<GraphicObject>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[GraphicObject]([ElementGuid], [GraphicView_fk], [Node_fk], [Term_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ElementGuid, obj.GraphicView_fk, obj.Node_fk, obj.Term_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGraphicObjectAction(GraphicObjectAction obj)
		{
			var r = PerformInsert<GraphicObjectAction>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[GraphicObjectAction]([ActionFlags], [DelaySeconds], [GraphicObject_fk], [Method_fk], [Name], [Node_fk], [RequireConfirmation], [TriggerCode])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActionFlags, obj.DelaySeconds, obj.GraphicObject_fk, obj.Method_fk, obj.Name, obj.Node_fk, obj.RequireConfirmation, obj.TriggerCode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGraphicObjectActionParam(GraphicObjectActionParam obj)
		{
			var r = PerformInsert<GraphicObjectActionParam>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[GraphicObjectActionParam]([Action_fk], [MethodParamDesc_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Action_fk, obj.MethodParamDesc_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGraphicView(GraphicView obj)
		{
			// The join reads five columns, with BinDataLen first and the tree columns after it.
			// None of the five is written by the INSERT, so all of them reflect the stored row
			// once the statement has finished.
			var r = PerformInsert<GraphicView>(@"DECLARE @autosync TABLE([pk] INT NOT NULL);
INSERT INTO [dbo].[GraphicView]([Folder_fk], [IsTemplate], [Name], [Parent_fk], [ScreenShot], [SegmentationProfile_fk])
OUTPUT INSERTED.[pk] INTO @autosync([pk])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t1].[BinDataLen], [t1].[CreateVersion], [t1].[pk], [t1].[TreePath], [t1].[Version] FROM @autosync AS [t0]
INNER JOIN [dbo].[GraphicView] AS [t1] ON [t0].[pk] = [t1].[pk];", new object[]{obj.Folder_fk, obj.IsTemplate, obj.Name, obj.Parent_fk, obj.ScreenShot, obj.SegmentationProfile_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertGraphicViewPropertyData(GraphicViewPropertyData obj)
		{
			// IntValue is a nullable INT in @autosync. A null IntValue on the new row therefore
			// passes through OUTPUT INTO and the SELECT without error, unlike a null CreateVersion
			// or pk.
			var r = PerformInsert<GraphicViewPropertyData>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [IntValue] INT, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[GraphicViewPropertyData]([GraphicView_fk], [PropertyDefinition_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[IntValue], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [IntValue], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[IntValue], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.GraphicView_fk, obj.PropertyDefinition_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertHostMachine(HostMachine obj)
		{
			var r = PerformInsert<HostMachine>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[HostMachine]([AllowClient], [AllowServer], [ClientLoginOption], [IP], [IsBlocked], [LockTimeoutSeconds], [Node_fk], [PingTimeoutSeconds])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AllowClient, obj.AllowServer, obj.ClientLoginOption, obj.IP, obj.IsBlocked, obj.LockTimeoutSeconds, obj.Node_fk, obj.PingTimeoutSeconds});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertIcon(Icon obj)
		{
			var r = PerformInsert<Icon>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Icon]([DeviceType_fk], [IconData], [IconID], [IconType])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DeviceType_fk, obj.IconData, obj.IconID, obj.IconType});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertLogQuery(LogQuery obj)
		{
			var r = PerformInsert<LogQuery>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[LogQuery]([DateFrom], [DateUntil], [Folder_fk], [IntervalDays], [IntervalType], [Name], [SegmentationProfile_fk], [SourceName], [SourceType], [ViewID], [XmlData])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DateFrom, obj.DateUntil, obj.Folder_fk, obj.IntervalDays, obj.IntervalType, obj.Name, obj.SegmentationProfile_fk, obj.SourceName, obj.SourceType, obj.ViewID, obj.XmlData});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertManualNodeType(ManualNodeType obj)
		{
			var r = PerformInsert<ManualNodeType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[ManualNodeType]([ChildType_fk], [ParentType_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ChildType_fk, obj.ParentType_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertMethod(Method obj)
		{
			var r = PerformInsert<Method>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Method]([DesignerGroup], [DeviceType_fk], [Icon_fk], [MethodFlags], [MethodID], [Name], [PPageURL], [QueueID])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DesignerGroup, obj.DeviceType_fk, obj.Icon_fk, obj.MethodFlags, obj.MethodID, obj.Name, obj.PPageURL, obj.QueueID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertMethodCall(MethodCall obj)
		{
			var r = PerformInsert<MethodCall>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[MethodCall]([ActivationDate], [Alarm_fk], [Cause_fk], [CauseText], [Cookie], [Device_fk], [IsRecall], [LogName], [LogType], [Method_fk], [Node_fk], [Operator_fk], [QueueID], [ResponseData], [ResponseStatus], [SequenceID], [SourceIP], [SourceNode_fk], [Subscriber_fk], [Term_fk], [Urgent], [User_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActivationDate, obj.Alarm_fk, obj.Cause_fk, obj.CauseText, obj.Cookie, obj.Device_fk, obj.IsRecall, obj.LogName, obj.LogType, obj.Method_fk, obj.Node_fk, obj.Operator_fk, obj.QueueID, obj.ResponseData, obj.ResponseStatus, obj.SequenceID, obj.SourceIP, obj.SourceNode_fk, obj.Subscriber_fk, obj.Term_fk, obj.Urgent, obj.User_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertMethodCallLog(MethodCallLog obj)
		{
			var r = PerformInsert<MethodCallLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[MethodCallLog]([ActivationDate], [AlarmPK], [AlarmTypeName], [AlarmTypePK], [CauseName], [CausePK], [CauseText], [LogDate], [LogName], [LogType], [MethodCallPK], [MethodName], [MethodPK], [NodeLabel], [NodeName], [NodePK], [OperatorName], [OperatorPK], [ResponseData], [ResponseStatus], [SourceIP], [UserName], [UserPK])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.ActivationDate, obj.AlarmPK, obj.AlarmTypeName, obj.AlarmTypePK, obj.CauseName, obj.CausePK, obj.CauseText, obj.LogDate, obj.LogName, obj.LogType, obj.MethodCallPK, obj.MethodName, obj.MethodPK, obj.NodeLabel, obj.NodeName, obj.NodePK, obj.OperatorName, obj.OperatorPK, obj.ResponseData, obj.ResponseStatus, obj.SourceIP, obj.UserName, obj.UserPK});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertMethodCallParam(MethodCallParam obj)
		{
			var r = PerformInsert<MethodCallParam>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[MethodCallParam]([MethodCall_fk], [MethodParamDesc_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.MethodCall_fk, obj.MethodParamDesc_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertMethodParamDesc(MethodParamDesc obj)
		{
			var r = PerformInsert<MethodParamDesc>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[MethodParamDesc]([DataType], [DefaultValue], [DescID], [Method_fk], [Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DataType, obj.DefaultValue, obj.DescID, obj.Method_fk, obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNode(Node obj)
		{
			// The join reads FullName as well as CreateVersion, TreePath and Version. FullName is
			// not written; only Name at @p10 and Parent_fk at @p13 are. So the FullName returned
			// is whatever the stored row holds after the statement.
			var r = PerformInsert<Node>(@"DECLARE @autosync TABLE([pk] INT NOT NULL);
INSERT INTO [dbo].[Node]([Description], [DesignerGroup], [Device_fk], [Enabled], [Folder_fk], [GraphicView_fk], [Init], [Instruction], [Label], [MethodCallCauseMode], [Name], [NodeFlags], [NodeType_fk], [Parent_fk], [SegmentationProfile_fk])
OUTPUT INSERTED.[pk] INTO @autosync([pk])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14);
SELECT [t1].[CreateVersion], [t1].[FullName], [t1].[pk], [t1].[TreePath], [t1].[Version] FROM @autosync AS [t0]
INNER JOIN [dbo].[Node] AS [t1] ON [t0].[pk] = [t1].[pk];", new object[]{obj.Description, obj.DesignerGroup, obj.Device_fk, obj.Enabled, obj.Folder_fk, obj.GraphicView_fk, obj.Init, obj.Instruction, obj.Label, obj.MethodCallCauseMode, obj.Name, obj.NodeFlags, obj.NodeType_fk, obj.Parent_fk, obj.SegmentationProfile_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeDefaultObject(NodeDefaultObject obj)
		{
			var r = PerformInsert<NodeDefaultObject>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeDefaultObject]([GraphicView_fk], [Node_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.GraphicView_fk, obj.Node_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeParam(NodeParam obj)
		{
			var r = PerformInsert<NodeParam>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeParam]([Node_fk], [NodeTypeParamDesc_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Node_fk, obj.NodeTypeParamDesc_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodePropertyData(NodePropertyData obj)
		{
			var r = PerformInsert<NodePropertyData>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [IntValue] INT, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodePropertyData]([Node_fk], [PropertyDefinition_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[IntValue], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [IntValue], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[IntValue], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Node_fk, obj.PropertyDefinition_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodePropertyDefinition(NodePropertyDefinition obj)
		{
			var r = PerformInsert<NodePropertyDefinition>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodePropertyDefinition]([Enabled], [Label])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Enabled, obj.Label});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeReference(NodeReference obj)
		{
			var r = PerformInsert<NodeReference>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeReference]([LocalType], [OwnerNode_fk], [ReferencePK], [ReferenceTable], [Settings])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.LocalType, obj.OwnerNode_fk, obj.ReferencePK, obj.ReferenceTable, obj.Settings});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeRelation(NodeRelation obj)
		{
			var r = PerformInsert<NodeRelation>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeRelation]([GlobalType], [LocalType], [OwnerNode_fk], [Settings], [TargetNode_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.GlobalType, obj.LocalType, obj.OwnerNode_fk, obj.Settings, obj.TargetNode_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeTag(NodeTag obj)
		{
			var r = PerformInsert<NodeTag>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeTag]([Node_fk], [Tag_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Node_fk, obj.Tag_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeType(NodeType obj)
		{
			var r = PerformInsert<NodeType>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeType]([Category], [DefaultSymbol_fk], [DesignerGroup], [DeviceType_fk], [Icon_fk], [Name], [NodeTypeID], [PPageURL], [TypeFlags])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Category, obj.DefaultSymbol_fk, obj.DesignerGroup, obj.DeviceType_fk, obj.Icon_fk, obj.Name, obj.NodeTypeID, obj.PPageURL, obj.TypeFlags});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeTypeEvent(NodeTypeEvent obj)
		{
			var r = PerformInsert<NodeTypeEvent>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeTypeEvent]([Event_fk], [NodeType_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Event_fk, obj.NodeType_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeTypeMethod(NodeTypeMethod obj)
		{
			var r = PerformInsert<NodeTypeMethod>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeTypeMethod]([Comparator], [Constant], [ControlEvent_fk], [Method_fk], [NodeType_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Comparator, obj.Constant, obj.ControlEvent_fk, obj.Method_fk, obj.NodeType_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNodeTypeParamDesc(NodeTypeParamDesc obj)
		{
			var r = PerformInsert<NodeTypeParamDesc>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NodeTypeParamDesc]([DataType], [DefaultValue], [DescID], [Name], [NodeType_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DataType, obj.DefaultValue, obj.DescID, obj.Name, obj.NodeType_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNote(Note obj)
		{
			var r = PerformInsert<Note>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Note]([NoteDate], [NoteSubject_fk], [NoteText], [Operator_fk], [OperatorName])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.NoteDate, obj.NoteSubject_fk, obj.NoteText, obj.Operator_fk, obj.OperatorName});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertNoteSubject(NoteSubject obj)
		{
			var r = PerformInsert<NoteSubject>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[NoteSubject]([IsClosed], [Name], [Node_fk], [Operator_fk], [OperatorName], [SubjectDate], [ValidUntil])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.IsClosed, obj.Name, obj.Node_fk, obj.Operator_fk, obj.OperatorName, obj.SubjectDate, obj.ValidUntil});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperator(Operator obj)
		{
			var r = PerformInsert<Operator>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Operator]([DefaultLanguage], [FullName], [Name], [OperatorType], [WindowsUserName], [WindowsUserSid])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DefaultLanguage, obj.FullName, obj.Name, obj.OperatorType, obj.WindowsUserName, obj.WindowsUserSid});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorGroup(OperatorGroup obj)
		{
			var r = PerformInsert<OperatorGroup>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorGroup]([AuthorityLevel], [DefaultProfile_fk], [GroupType], [MapSecurityLevel], [Node_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AuthorityLevel, obj.DefaultProfile_fk, obj.GroupType, obj.MapSecurityLevel, obj.Node_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorGroupAreaOfResponsibility(OperatorGroupAreaOfResponsibility obj)
		{
			var r = PerformInsert<OperatorGroupAreaOfResponsibility>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorGroupAreaOfResponsibility]([AreaOfResponsibility_fk], [Availability], [DefaultState], [OperatorGroup_fk], [TransferPermissions])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AreaOfResponsibility_fk, obj.Availability, obj.DefaultState, obj.OperatorGroup_fk, obj.TransferPermissions});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorGroupGraphic(OperatorGroupGraphic obj)
		{
			var r = PerformInsert<OperatorGroupGraphic>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorGroupGraphic]([GraphicView_fk], [Node_fk], [OperatorGroup_fk], [Priority])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.GraphicView_fk, obj.Node_fk, obj.OperatorGroup_fk, obj.Priority});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorGroupMember(OperatorGroupMember obj)
		{
			var r = PerformInsert<OperatorGroupMember>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorGroupMember]([HostMachine_fk], [Operator_fk], [OperatorGroup_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.HostMachine_fk, obj.Operator_fk, obj.OperatorGroup_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorGroupMethod(OperatorGroupMethod obj)
		{
			var r = PerformInsert<OperatorGroupMethod>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorGroupMethod]([NodeTypeMethod_fk], [OperatorGroup_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.NodeTypeMethod_fk, obj.OperatorGroup_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorGroupSegmentationProfile(OperatorGroupSegmentationProfile obj)
		{
			var r = PerformInsert<OperatorGroupSegmentationProfile>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorGroupSegmentationProfile]([OperatorGroup_fk], [Option], [SegmentationProfile_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.OperatorGroup_fk, obj.Option, obj.SegmentationProfile_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorLog(OperatorLog obj)
		{
			var r = PerformInsert<OperatorLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorLog]([BatchID], [ClientName], [DBAction], [IsMaster], [LogDate], [LogMessage], [ObjectName], [ObjectPK], [ObjectTable], [OperatorName], [OperatorPK], [ViewID])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.BatchID, obj.ClientName, obj.DBAction, obj.IsMaster, obj.LogDate, obj.LogMessage, obj.ObjectName, obj.ObjectPK, obj.ObjectTable, obj.OperatorName, obj.OperatorPK, obj.ViewID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertOperatorNote(OperatorNote obj)
		{
			var r = PerformInsert<OperatorNote>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[OperatorNote]([CreateDate], [Flags], [Owner_fk], [Sender_fk], [Text])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.CreateDate, obj.Flags, obj.Owner_fk, obj.Sender_fk, obj.Text});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertPresenceZone(PresenceZone obj)
		{
			var r = PerformInsert<PresenceZone>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[PresenceZone]([Node_fk], [Rejecting], [TimeOutSeconds])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Node_fk, obj.Rejecting, obj.TimeOutSeconds});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertPresenceZoneLog(PresenceZoneLog obj)
		{
			var r = PerformInsert<PresenceZoneLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[PresenceZoneLog]([AccessDate], [AccessType], [CardName], [CardPK], [LogDate], [OperatorName], [OperatorPK], [PresenceZoneName], [PresenceZonePK], [UserName], [UserPK])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AccessDate, obj.AccessType, obj.CardName, obj.CardPK, obj.LogDate, obj.OperatorName, obj.OperatorPK, obj.PresenceZoneName, obj.PresenceZonePK, obj.UserName, obj.UserPK});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertPresenceZoneMember(PresenceZoneMember obj)
		{
			var r = PerformInsert<PresenceZoneMember>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[PresenceZoneMember]([DoorEnv_fk], [InFunction], [OutFunction], [PresenceZone_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DoorEnv_fk, obj.InFunction, obj.OutFunction, obj.PresenceZone_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertPresenceZoneUser(PresenceZoneUser obj)
		{
			var r = PerformInsert<PresenceZoneUser>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[PresenceZoneUser]([EntranceTime], [PresenceZone_fk], [User_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.EntranceTime, obj.PresenceZone_fk, obj.User_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertProfileAccess(ProfileAccess obj)
		{
			var r = PerformInsert<ProfileAccess>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[ProfileAccess]([DetailID], [LimitTerm_fk], [OperatorGroup_fk], [Profile_fk], [ToBeElevated], [ViewID])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DetailID, obj.LimitTerm_fk, obj.OperatorGroup_fk, obj.Profile_fk, obj.ToBeElevated, obj.ViewID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertReport(Report obj)
		{
			var r = PerformInsert<Report>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Report]([Enabled], [Folder_fk], [Name], [ReservedID], [SegmentationProfile_fk], [ViewID], [XmlData])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Enabled, obj.Folder_fk, obj.Name, obj.ReservedID, obj.SegmentationProfile_fk, obj.ViewID, obj.XmlData});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSearchQuery(SearchQuery obj)
		{
			var r = PerformInsert<SearchQuery>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[SearchQuery]([Name], [ViewID], [XmlData])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Name, obj.ViewID, obj.XmlData});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSegmentationProfile(SegmentationProfile obj)
		{
			var r = PerformInsert<SegmentationProfile>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[SegmentationProfile]([Description], [MustBeAttended], [Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Description, obj.MustBeAttended, obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSelectedSegmentationProfile(SelectedSegmentationProfile obj)
		{
			var r = PerformInsert<SelectedSegmentationProfile>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[SelectedSegmentationProfile]([IsElevated], [SegmentationProfile_fk], [Subscriber_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.IsElevated, obj.SegmentationProfile_fk, obj.Subscriber_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSpecialDay(SpecialDay obj)
		{
			var r = PerformInsert<SpecialDay>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[SpecialDay]([Calendar_fk], [DayType_fk], [Name], [NextDate], [Priority], [Recurring])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Calendar_fk, obj.DayType_fk, obj.Name, obj.NextDate, obj.Priority, obj.Recurring});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSubscriber(Subscriber obj)
		{
			var r = PerformInsert<Subscriber>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Subscriber]([Device_fk], [HostMachine_fk], [IsPrimary], [LockTimeoutSeconds], [Node_fk], [Operator_fk], [OperatorGroup_fk], [PingTimeoutSeconds], [State])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Device_fk, obj.HostMachine_fk, obj.IsPrimary, obj.LockTimeoutSeconds, obj.Node_fk, obj.Operator_fk, obj.OperatorGroup_fk, obj.PingTimeoutSeconds, obj.State});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSubscriber_DbSnapshot(Subscriber_DbSnapshot obj)
		{
			var r = PerformInsert<Subscriber_DbSnapshot>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Subscriber_DbSnapshot]([DatabaseServer_fk], [Subscriber_fk], [SyncVersion])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DatabaseServer_fk, obj.Subscriber_fk, obj.SyncVersion});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSubscriber_DbState(Subscriber_DbState obj)
		{
			var r = PerformInsert<Subscriber_DbState>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Subscriber_DbState]([DatabaseServer_fk], [LastVersion], [Subscriber_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DatabaseServer_fk, obj.LastVersion, obj.Subscriber_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSubscriber_State(Subscriber_State obj)
		{
			var r = PerformInsert<Subscriber_State>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Subscriber_State]([AppName], [HostName], [LastPing], [LastVersion], [Subscriber_fk])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AppName, obj.HostName, obj.LastPing, obj.LastVersion, obj.Subscriber_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertSymbol(Symbol obj)
		{
			var r = PerformInsert<Symbol>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Symbol]([Data], [DataFormat], [Name], [SymbolID])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Data, obj.DataFormat, obj.Name, obj.SymbolID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTag(Tag obj)
		{
			var r = PerformInsert<Tag>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Tag]([Name])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Name});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTerm(Term obj)
		{
			var r = PerformInsert<Term>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Term]([AlarmType_fk], [Comparator], [Constant], [DecDelay], [Event_fk], [Expression_fk], [Hidden], [IncDelay], [Log], [Node_fk], [Priority], [ShowInGraphics], [ShowInMap], [SymbolID])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmType_fk, obj.Comparator, obj.Constant, obj.DecDelay, obj.Event_fk, obj.Expression_fk, obj.Hidden, obj.IncDelay, obj.Log, obj.Node_fk, obj.Priority, obj.ShowInGraphics, obj.ShowInMap, obj.SymbolID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTerm_State(Term_State obj)
		{
			var r = PerformInsert<Term_State>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[Term_State]([Active], [Blocked], [Cookie], [Event_fk], [EventText], [EventValue], [IsUndefined], [ModePriority], [Node_fk], [SourceDate], [SourceOperator_fk], [SourcePersonName], [SourceUser_fk], [SysReset], [Term_fk], [TestMode])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Active, obj.Blocked, obj.Cookie, obj.Event_fk, obj.EventText, obj.EventValue, obj.IsUndefined, obj.ModePriority, obj.Node_fk, obj.SourceDate, obj.SourceOperator_fk, obj.SourcePersonName, obj.SourceUser_fk, obj.SysReset, obj.Term_fk, obj.TestMode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTermExpression(TermExpression obj)
		{
			// As with the other tree inserts, only pk goes through OUTPUT. CreateVersion, TreePath
			// and Version are read from the stored TermExpression row by joining on that pk.
			var r = PerformInsert<TermExpression>(@"DECLARE @autosync TABLE([pk] INT NOT NULL);
INSERT INTO [dbo].[TermExpression]([OwnerNode_fk], [Parent_fk], [Type])
OUTPUT INSERTED.[pk] INTO @autosync([pk])
VALUES(@p0, @p1, @p2);
SELECT [t1].[CreateVersion], [t1].[pk], [t1].[TreePath], [t1].[Version] FROM @autosync AS [t0]
INNER JOIN [dbo].[TermExpression] AS [t1] ON [t0].[pk] = [t1].[pk];", new object[]{obj.OwnerNode_fk, obj.Parent_fk, obj.Type});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTermLog(TermLog obj)
		{
			var r = PerformInsert<TermLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[TermLog]([Active], [Blocked], [EventName], [EventPK], [EventText], [EventValue], [LogDate], [NodeLabel], [NodeName], [NodePK], [SourceDate], [SourceOperatorPK], [SourcePersonName], [SourceUserPK], [SysReset], [TestMode])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Active, obj.Blocked, obj.EventName, obj.EventPK, obj.EventText, obj.EventValue, obj.LogDate, obj.NodeLabel, obj.NodeName, obj.NodePK, obj.SourceDate, obj.SourceOperatorPK, obj.SourcePersonName, obj.SourceUserPK, obj.SysReset, obj.TestMode});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTermTemplate(TermTemplate obj)
		{
			var r = PerformInsert<TermTemplate>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[TermTemplate]([DeviceType_fk], [Folder_fk], [IsDefault], [Name], [SegmentationProfile_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DeviceType_fk, obj.Folder_fk, obj.IsDefault, obj.Name, obj.SegmentationProfile_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTermTemplateConfig(TermTemplateConfig obj)
		{
			var r = PerformInsert<TermTemplateConfig>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[TermTemplateConfig]([AlarmType_fk], [Comparator], [Constant], [DecDelay], [Event_fk], [IncDelay], [Log], [NodeType_fk], [Priority], [ShowInGraphics], [ShowInMap], [SymbolID], [TermTemplate_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AlarmType_fk, obj.Comparator, obj.Constant, obj.DecDelay, obj.Event_fk, obj.IncDelay, obj.Log, obj.NodeType_fk, obj.Priority, obj.ShowInGraphics, obj.ShowInMap, obj.SymbolID, obj.TermTemplate_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTimeTableSegment(TimeTableSegment obj)
		{
			var r = PerformInsert<TimeTableSegment>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[TimeTableSegment]([DayType_fk], [Length], [Level], [Node_fk], [StartMinute])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DayType_fk, obj.Length, obj.Level, obj.Node_fk, obj.StartMinute});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertTransmissionLog(TransmissionLog obj)
		{
			var r = PerformInsert<TransmissionLog>(@"DECLARE @autosync TABLE([pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[TransmissionLog]([Direction], [LogDate], [Msg], [MsgType], [NodeName], [NodePK])
OUTPUT INSERTED.[pk], INSERTED.[Version] INTO @autosync([pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5);
SELECT [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Direction, obj.LogDate, obj.Msg, obj.MsgType, obj.NodeName, obj.NodePK});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertUser(User obj)
		{
			// Name is read back as NVARCHAR(1538) NOT NULL. It is absent from the INSERT list,
			// which carries FirstName at @p2 and LastName at @p4, so the stored value is produced
			// on the server. A null Name would fail the OUTPUT INTO, and a value longer than 1538
			// characters would not fit in @autosync.
			var r = PerformInsert<User>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [Name] NVARCHAR(1538) NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[User]([AccessFlags], [AllowAutomaticDeletion], [FirstName], [Folder_fk], [LastName], [PinCode], [SegmentationProfile_fk], [UserID], [ValidFrom], [ValidUntil])
OUTPUT INSERTED.[CreateVersion], INSERTED.[Name], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [Name], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9);
SELECT [t0].[CreateVersion], [t0].[Name], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.AccessFlags, obj.AllowAutomaticDeletion, obj.FirstName, obj.Folder_fk, obj.LastName, obj.PinCode, obj.SegmentationProfile_fk, obj.UserID, obj.ValidFrom, obj.ValidUntil});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertUserBitmap(UserBitmap obj)
		{
			var r = PerformInsert<UserBitmap>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[UserBitmap]([Photo], [Signature], [User_fk])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.Photo, obj.Signature, obj.User_fk});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertUserData(UserData obj)
		{
			var r = PerformInsert<UserData>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[UserData]([DataField_fk], [User_fk], [Value])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DataField_fk, obj.User_fk, obj.Value});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
		
		void InsertUserDataField(UserDataField obj)
		{
			var r = PerformInsert<UserDataField>(@"DECLARE @autosync TABLE([CreateVersion] BIGINT NOT NULL, [pk] INT NOT NULL, [Version] BIGINT);
INSERT INTO [dbo].[UserDataField]([DefaultValue], [Description], [DesignerGroup], [DeviceType_fk], [FieldType], [InputMask], [IsHidden], [IsRequired], [IsUnique], [MaxValue], [MinValue], [Name], [PossibleValues], [UserDataFieldID])
OUTPUT INSERTED.[CreateVersion], INSERTED.[pk], INSERTED.[Version] INTO @autosync([CreateVersion], [pk], [Version])
VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13);
SELECT [t0].[CreateVersion], [t0].[pk], [t0].[Version] FROM @autosync AS [t0]
;", new object[]{obj.DefaultValue, obj.Description, obj.DesignerGroup, obj.DeviceType_fk, obj.FieldType, obj.InputMask, obj.IsHidden, obj.IsRequired, obj.IsUnique, obj.MaxValue, obj.MinValue, obj.Name, obj.PossibleValues, obj.UserDataFieldID});
			((IContextEntity)obj).Refresh(((IContextEntity)obj), ((IContextEntity)r), true);
		}
	}
}
