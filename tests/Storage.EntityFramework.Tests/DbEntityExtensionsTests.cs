/*
 * Tests that DbEntityExtensions converts domain entities to database rows and back: scripts, time
 * windows, actions, conflict states, overrides, workflow definitions and device statuses. Rows
 * keep most values as text, so each test builds an entity or row, converts it, often converts the
 * result back, and compares a tuple of fields, which checks many mappings in one assertion. All
 * tests share three Guids. Several tests cover the fallback cases: unknown enum text, empty
 * status, non-numeric versions, fields left unset in an update, and empty reasons.
 */
using AW.Win32.Agent.Entity;
using AW.Win32.Agent.Entity.Script;
using Core.Model;
using EvteTo.UEM.DesiredStateManagement.Entity;
using EvteTo.UEM.DesiredStateManagement.Entity.Overrides;
using EvteTo.UEM.TimeWindow.Entities;
using EvteTo.UEM.WorkflowEngine;
using EvteTo.UEM.WorkflowEngine.Entity;
using EvteTo.UEM.WorkflowEngine.Enums;
using Newtonsoft.Json.Linq;
using Storage.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Storage.EntityFramework.Tests
{
    /// <summary>
    /// Tests of the converters between database rows and domain entities.
    /// </summary>
    public class DbEntityExtensionsTests
    {
        /// <summary>
        /// Static readonly, so each is created once and shared by every test; tests only need the
        /// three to differ and to survive a trip through ToString.
        /// </summary>
        private static readonly Guid Id1 = Guid.NewGuid();
        private static readonly Guid Id2 = Guid.NewGuid();
        private static readonly Guid Id3 = Guid.NewGuid();

        [Fact]
        public void DistinctByKeepsFirstOfEachKey()
        {
            // The key is the first letter, so "avocado" and "blueberry" repeat the keys of earlier
            // items and are dropped; the first item of each key stays in its original order.
            var result = DbEntityExtensions.DistinctBy(new[] { "apple", "avocado", "banana", "blueberry", "cherry" }, s => s[0]);

            Assert.Equal(new[] { "apple", "banana", "cherry" }, result);
        }

        [Fact]
        public void ScriptDetailsAreWrittenToNewAndExistingRows()
        {
            // TimeOut is not set here, which is what lets the row's value of 120 be checked below.
            var script = new Script { Name = "cleanup", ScriptData = "echo", AllowedInCatalog = true, OgUuid = Id1, VersionUuid = Id2, Platform = "Windows" };

            // The Guid argument becomes the row's ScriptUuid; the script itself carries no such
            // id.
            ScriptDetailsModel row = script.ToScriptDetailsModel(Id3);

            // Guids become strings, the boolean becomes the text "True", the timeout is 120 when
            // the script sets none, and ScriptType comes out as an empty string.
            Assert.Equal((Id3.ToString(), "cleanup", "echo", "True", Id1.ToString(), Id2.ToString(), 120, string.Empty),
                (row.ScriptUuid, row.Name, row.ScriptData, row.AllowedInCatalog, row.OgUuid, row.VersionUuid, row.TimeOut, row.ScriptType));

            script.TimeOut = 30;
            script.Name = "renamed";
            var existing = new ScriptDetailsModel { ScriptUuid = "kept" };
            // The update writes into the row it is given and must return that same instance, not a
            // copy.
            Assert.Same(existing, script.UpdateScriptDetailModel(existing));
            // ScriptUuid "kept" must not be overwritten, while Name, TimeOut and Platform take the
            // script's current values.
            Assert.Equal(("kept", "renamed", 30, "Windows"), (existing.ScriptUuid, existing.Name, existing.TimeOut, existing.Platform));
        }

        [Fact]
        public void ScriptVariablesBecomeOneRowEach()
        {
            // The second variable leaves IsLookUpValue unset, so its row must read "False".
            var script = new Script { ScriptVariables = new List<ScriptVariable> { new ScriptVariable { Name = "a", Value = "1", IsLookUpValue = true }, new ScriptVariable { Name = "b", Value = "2" } } };

            List<ScriptVariableModel> rows = script.ToScriptVariableModel(Id1);

            // One row per variable in list order, with the flag stored as boolean text.
            Assert.Equal(new[] { "a|1|True", "b|2|False" }, rows.Select(r => $"{r.Name}|{r.Value}|{r.IsLooKUpValue}"));
            Assert.All(rows, r => Assert.Equal(Id1.ToString(), r.ScriptUuid));
            // Each row gets its own Id; only their difference is checked, not their format.
            Assert.NotEqual(rows[0].Id, rows[1].Id);
        }

        [Fact]
        public void ScriptExecutionDetailIsCopiedOntoExistingRow()
        {
            // The existing row's logs "old" must be replaced by the model's "new".
            var existing = new ScriptExecutionDetailsModel { ExecutionStatus = "Pending", ExecutionLogs = "old" };
            var time = new DateTime(2026, 1, 2);
            var model = new ScriptExecutionDetailsModel { ExecutionStatus = "Done", ExecutionErrors = "none", ExecutionResult = "0", ExecutionLogs = "new", ExecutionTime = time, LastExecutionTime = time };

            // Returns the receiver itself after copying every execution field from the model.
            Assert.Same(existing, existing.UpdateScriptExecutionDetail(model));
            Assert.Equal(("Done", "none", "0", "new", time, time),
                (existing.ExecutionStatus, existing.ExecutionErrors, existing.ExecutionResult, existing.ExecutionLogs, existing.ExecutionTime, existing.LastExecutionTime));
        }

        [Fact]
        public void TimeWindowsGoBothWaysWithSchedules()
        {
            // The schedule runs from 22:00 to 06:00, so EndTime is earlier than StartTime; the
            // round trip must keep it unchanged.
            var window = new DeviceTimeWindow
            {
                TimeWindowUuid = Id1,
                Name = "night",
                Schedules = new List<BaseSchedule> { new BaseSchedule { StartTime = TimeSpan.FromHours(22), EndTime = TimeSpan.FromHours(6) } },
                Type = TimeWindowType.Block,
                TimeZone = TimeWindowTimeZone.Utc,
                Version = "4",
                IsActive = true,
            };

            // One row is read back two ways below: ToDeviceTimeWindow keeps Version as the string
            // "4", while ToTimeWindowModel parses it to the integer 4.
            TimeWindowModel row = window.ToTimeWindowEntity();
            DeviceTimeWindow device = row.ToDeviceTimeWindow();
            TimeWindow back = row.ToTimeWindowModel();

            Assert.Equal((Id1, "night", TimeWindowType.Block, TimeWindowTimeZone.Utc, "4", true), (device.TimeWindowUuid, device.Name, device.Type, device.TimeZone, device.Version, device.IsActive));
            Assert.Equal((Id1, 4, TimeWindowTimeZone.Utc), (back.TimeWindowUuid, back.Version, back.TimeZone));
            // Schedules pass through the row's text column and must come back with the 6-hour end
            // time intact.
            Assert.Equal(TimeSpan.FromHours(6), back.Schedules.Single().EndTime);

            window.Name = "day";
            window.Version = "5";
            window.Type = TimeWindowType.Allow;
            // Updates the existing row in place: Uuid stays Id1 as a string, "5" is parsed to 5
            // and Type is stored as the enum name "Allow".
            window.UpdateTimeWindowEntity(row);
            Assert.Equal((Id1.ToString(), "day", 5, "Allow"), (row.Uuid, row.Name, row.Version, row.Type));
        }

        [Fact]
        public void TimeWindowVersionMustBeANumber()
        {
            var window = new DeviceTimeWindow { TimeWindowUuid = Id1, Version = "v2" };

            // "v2" is not a number, so creating and updating a row are both expected to throw
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => window.ToTimeWindowEntity());
            Assert.Throws<InvalidCastException>(() => window.UpdateTimeWindowEntity(new TimeWindowModel()));
        }

        [Fact]
        public void ActionsGoBothWaysWithTheirStatus()
        {
            var modified = new DateTime(2026, 3, 4);
            // Every Guid, the resource type and the status are text in the row; ActionId 7 is the
            // only number besides the date.
            var row = new DsmActionStoreModel
            {
                ActionId = 7, ActionType = "Install", ActionUuid = Id1.ToString(), UserUuid = Id2.ToString(), DeviceUuid = Id3.ToString(), ResourceUuid = Id1.ToString(),
                ResourceType = "Profile", Sources = "s", Policy = "p", Target = "t", Version = "1", Metadata = "m", Status = "InProgress", LastModifiedOn = modified,
            };

            // The converter works on a list; Single also checks that exactly one entity comes out.
            ActionEntity action = new List<DsmActionStoreModel> { row }.ToActionEntityList().Single();

            // Text Guids and "Profile" are parsed, Metadata becomes MetaData, and Source reads as
            // "HUB" rather than the row's Sources value "s".
            Assert.Equal((7, Id1, Id2, Id3, ResourceType.Profile, "HUB", "m"), (action.ActionId, action.ActionUuid, action.UserUuid, action.DeviceUuid, action.ResourceType, action.Source, action.MetaData));
            // Both ActionId and ActionStatusId of the nested status take the row's ActionId 7, and
            // "InProgress" is parsed to the enum.
            Assert.Equal((7, 7, ActionStatus.InProgress, modified), (action.ActionStatus.ActionId, action.ActionStatus.ActionStatusId, action.ActionStatus.Status, action.ActionStatus.LastModifiedTime));
            // The nested status must point back to the very action that holds it.
            Assert.Same(action, action.ActionStatus.Action);

            DsmActionStoreModel stored = action.ToDsmActionStoreEntity();
            // On the way back, enums return to their names, Source is written as "HUB" and the
            // row's policy "p" survives.
            Assert.Equal((7, "Install", Id3.ToString(), "Profile", "InProgress", "HUB", "p"), (stored.ActionId, stored.ActionType, stored.DeviceUuid, stored.ResourceType, stored.Status, stored.Source, stored.Policy));
        }

        [Fact]
        public void ConflictStateIsReadFromJson()
        {
            // Both JSON columns hold arrays; the doubled braces are escapes of the interpolated
            // string and yield single braces.
            var row = new DsmConflictStateModel
            {
                ResourceIdentifier = "res-1",
                ResourceType = "Application",
                ResourceHierarchyNode = $"[{{\"Uuid\":\"{Id1}\",\"Name\":\"root\"}},{{\"Uuid\":\"{Id2}\",\"Name\":\"leaf\"}}]",
                ConflictExecutionTrail = $"[{{\"ResourceUuid\":\"{Id3}\",\"State\":\"Resolved\"}}]",
            };

            // The trail comes from ConflictExecutionTrail; the hierarchy combines the identifier,
            // the parsed type text and the node array.
            var trail = row.ToConflictResolutionStateModel().Single();
            var hierarchy = row.ToResourceExecutionHierarchy();

            Assert.Equal((Id3, "Resolved"), (trail.ResourceUuid, trail.State));
            Assert.Equal(("res-1", ResourceType.Application), (hierarchy.ResourceIdentifier, hierarchy.ResourceType));
            // Nodes must keep the order of the JSON array, root before leaf.
            Assert.Equal(new[] { "root", "leaf" }, hierarchy.Nodes.Select(n => n.Name));
        }

        [Fact]
        public void OverridesGoBothWays()
        {
            var created = new DateTime(2026, 5, 6);
            // Every field is set so the round trip below can check each one.
            var model = new Override
            {
                UserUuid = Id1, DeviceUuid = Id2, ResourceUuid = Id3, ResourceType = ResourceType.Script, ActionType = "Remove", Target = "t", Source = "admin",
                SourceInfo = new SourceInfo { Name = "console" }, Policy = new ResourcePolicy { Name = "strict" }, MetaData = "m", OverrideType = OverrideType.User,
                Status = OverrideStatus.Inactive, Version = "2", CreatedTime = created,
            };

            OverrideModel row = model.ToOverrideEntity();
            // Id is set on the row after conversion; the reverse converter must carry it into
            // OverrideId.
            row.Id = 9;
            Override back = row.ToOverrideModel();

            Assert.Equal((9, Id1, Id2, Id3, ResourceType.Script, "Remove", "console", "strict"), (back.OverrideId, back.UserUuid, back.DeviceUuid, back.ResourceUuid, back.ResourceType, back.ActionType, back.SourceInfo.Name, back.Policy.Name));
            // Status and CreatedTime come back nullable, and LastModifiedTime stays null because
            // no update ran.
            Assert.Equal((OverrideType.User, (OverrideStatus?)OverrideStatus.Inactive, "2", (DateTime?)created, (DateTime?)null), (back.OverrideType, back.Status, back.Version, back.CreatedTime, back.LastModifiedTime));
        }

        [Fact]
        public void UpdateOverrideLeavesUnsetFieldsAsTheyWere()
        {
            // Starts from a row with every field set, so a field that an update wrongly clears
            // shows up as a difference.
            var row = new Override { ActionType = "Remove", UserUuid = Id1, DeviceUuid = Id2, ResourceUuid = Id3, Target = "t", Source = "s", SourceInfo = new SourceInfo { Name = "n" }, Policy = new ResourcePolicy { Name = "p" }, MetaData = "m", Status = OverrideStatus.Active, Version = "1" }.ToOverrideEntity();
            // Tuples compare element by element, so one equality check covers all eleven fields.
            var before = (row.UserUuid, row.DeviceUuid, row.ResourceUuid, row.Target, row.Source, row.SourceInfo, row.Policy, row.Metadata, row.Status, row.Version, row.CreatedTime);

            // Only ResourceType, ActionType and OverrideType are set; every other field of the
            // argument is left at its default.
            row.UpdateOverride(new Override { ResourceType = ResourceType.Profile, ActionType = "Install", OverrideType = OverrideType.Admin });

            Assert.Equal(before, (row.UserUuid, row.DeviceUuid, row.ResourceUuid, row.Target, row.Source, row.SourceInfo, row.Policy, row.Metadata, row.Status, row.Version, row.CreatedTime));
            // The three given values are written as enum names or plain text.
            Assert.Equal(("Profile", "Install", "Admin"), (row.ResourceType, row.ActionType, row.OverrideType));
            // Any update stamps LastModifiedTime, which conversion alone left null.
            Assert.NotNull(row.LastModifiedTime);

            // A second update overwrites only what it sets: UserUuid, Target, Status and Policy,
            // the last stored as JSON text, while DeviceUuid keeps Id2.
            row.UpdateOverride(new Override { ActionType = "Remove", UserUuid = Id3, Target = "t2", Status = OverrideStatus.Inactive, Policy = new ResourcePolicy { Name = "q" } });
            Assert.Equal((Id3.ToString(), "t2", "Inactive", "{\"Name\":\"q\"}", Id2.ToString()), (row.UserUuid, row.Target, row.Status, row.Policy, row.DeviceUuid));
        }

        [Fact]
        public void WorkflowTriggersAndConfigGoBothWays()
        {
            // The schedule trigger carries device-state events too, to check that they are dropped
            // for non-event triggers.
            var config = new WorkflowConfig
            {
                WorkflowUuid = Id1,
                ConfigBundleId = Id2,
                Triggers = new List<WorkflowTrigger>
                {
                    new WorkflowTrigger { TriggerType = TriggerType.Event, TriggerEventValue = TriggerEvent.DeviceState, DeviceStateEvents = new[] { "Enrolled" } },
                    new WorkflowTrigger { TriggerType = TriggerType.Schedule, TriggerEventValue = TriggerEvent.None, ScheduleTriggerValueInMins = 45, DeviceStateEvents = new[] { "Ignored" } },
                },
            };

            // ToList fixes the rows so that setting WorkflowTriggerId on the first one is seen by
            // the reverse conversion.
            List<WorkflowTriggerModel> rows = config.ToTriggers().ToList();
            rows[0].WorkflowTriggerId = 3;
            List<WorkflowTrigger> back = rows.ToWorkflowTrigger();

            // Every trigger row takes the config's bundle id, as a string.
            Assert.All(rows, r => Assert.Equal(Id2.ToString(), r.ConfigBundleId));
            Assert.Equal(new[] { "Enrolled" }, rows[0].DeviceStateEvents);
            // Only the event trigger keeps its DeviceStateEvents; the schedule trigger's "Ignored"
            // becomes null.
            Assert.Null(rows[1].DeviceStateEvents);
            // TriggerId is read from the row's WorkflowTriggerId, here 3.
            Assert.Equal((3, TriggerType.Event, TriggerEvent.DeviceState), (back[0].TriggerId, back[0].TriggerType, back[0].TriggerEventValue));
            // The 45 minutes come back as a long.
            Assert.Equal((TriggerType.Schedule, 45L), (back[1].TriggerType, back[1].ScheduleTriggerValueInMins));

            // The map entry links the workflow to its config bundle, both as strings.
            WorkflowConfigMapModel map = config.ToConfigMapEntry();
            Assert.Equal((Id1.ToString(), Id2.ToString()), (map.WorkflowUuid, map.ConfigBundleUuid));
        }

        [Fact]
        public void UnknownEnumTextFallsToDefault()
        {
            // "Sometimes" and "Mars" are not enum names, so Type and TimeZone fall to Allow and
            // Local; "Manual", "Reboot" and "soon" likewise fall to Event, None and 0 for the
            // trigger.
            var window = new TimeWindowModel { Uuid = Id1.ToString(), Schedules = "[]", Type = "Sometimes", TimeZone = "Mars" }.ToTimeWindowModel();
            var trigger = new List<WorkflowTriggerModel> { new WorkflowTriggerModel { TriggerType = "Manual", EventTriggerValue = "Reboot", SchedulerTriggerValue = "soon" } }.ToWorkflowTrigger().Single();

            Assert.Equal((TimeWindowType.Allow, TimeWindowTimeZone.Local), (window.Type, window.TimeZone));
            Assert.Equal((TriggerType.Event, TriggerEvent.None, 0L), (trigger.TriggerType, trigger.TriggerEventValue, trigger.ScheduleTriggerValueInMins));
        }

        [Fact]
        public void WorkflowDefinitionGoesBothWaysWithItsSteps()
        {
            // The first step has a catch, a retry and a time-window policy; the second has only
            // Type Parallel and End, so empty collections can be checked.
            var workflow = new Workflow
            {
                WorkflowUuid = Id1, StartAt = Id2, WorkflowName = "onboard", Comment = "c", Version = "1", SchemaVersion = "2",
                Steps = new List<WorkflowStep>
                {
                    new WorkflowStep
                    {
                        StepUuid = Id2, WorkflowUuid = Id1, StepName = "install", Type = StateType.Task, Next = Id3.ToString(), TimeoutSeconds = 60,
                        Catches = new List<Catch> { new Catch { ErrorEquals = new List<string> { "Timeout" }, Next = "fallback" } },
                        Retries = new List<Retry> { new Retry { ErrorEquals = new List<string> { "Busy" }, IntervalSeconds = 5, MaxAttempts = 3, BackoffRate = 1.5 } },
                        TimeWindowPolicy = new TimeWindowPolicy { TimeWindowUuid = Id3 },
                    },
                    new WorkflowStep { StepUuid = Id3, WorkflowUuid = Id1, StepName = "finish", Type = StateType.Parallel, End = true },
                },
            };

            WorkflowModel row = workflow.ToWorkflowEntity();
            Workflow back = row.ToWorkflowModel();

            // The workflow row's Type is an empty string, since the workflow supplies none.
            Assert.Equal((Id1.ToString(), Id2.ToString(), "onboard", string.Empty), (row.Uuid, row.StartAt, row.Name, row.Type));
            // A step without catches is stored with null Catches, not an empty list.
            Assert.Null(row.WorkflowSteps[1].Catches);
            Assert.Equal((Id1, Id2, "onboard", "c", "1", "2"), (back.WorkflowUuid, back.StartAt, back.WorkflowName, back.Comment, back.Version, back.SchemaVersion));
            WorkflowStep first = back.Steps[0];
            // Next is a Guid string, and the time-window policy comes back with Id3.
            Assert.Equal((Id2, Id1, "install", StateType.Task, 60, Id3), (first.StepUuid, first.WorkflowUuid, first.StepName, first.Type, first.TimeoutSeconds, first.TimeWindowPolicy.TimeWindowUuid));
            Assert.Equal(("Timeout", "fallback"), (first.Catches.Single().ErrorEquals.Single(), first.Catches.Single().Next));
            Assert.Equal(("Busy", 5, 3, 1.5), (first.Retries.Single().ErrorEquals.Single(), first.Retries.Single().IntervalSeconds, first.Retries.Single().MaxAttempts, first.Retries.Single().BackoffRate));
            Assert.Equal((StateType.Parallel, true), (back.Steps[1].Type, back.Steps[1].End));
            // A step stored without retries comes back with null Retries.
            Assert.Null(back.Steps[1].Retries);

            // A device workflow yields a workflow row holding little more than its Uuid; Type is
            // empty, yet StartAt must still be non-empty.
            WorkflowModel placeholder = new DeviceWorkflow { WorkflowUuid = Id1 }.ToWorkflowEntity();
            WorkflowStepModel stepPlaceholder = new DeviceWorkflowStep { StepUuid = Id2, WorkflowUuid = Id1, LastModifiedOn = new DateTime(2026, 7, 8) }.ToWorkflowStepEntity();
            Assert.Equal((Id1.ToString(), string.Empty), (placeholder.Uuid, placeholder.Type));
            Assert.False(string.IsNullOrEmpty(placeholder.StartAt));
            // The step row uses the step's Uuid as its StepName as well and keeps LastModifiedOn.
            Assert.Equal((Id2.ToString(), Id2.ToString(), Id1.ToString(), new DateTime(2026, 7, 8)), (stepPlaceholder.Uuid, stepPlaceholder.StepName, stepPlaceholder.WorkflowUuid, stepPlaceholder.LastModifiedOn));
        }

        [Fact]
        public void DeviceWorkflowStatusGoesBothWays()
        {
            // DeviceUuid is stored as ContextIdentifier and the status as its name "Failed".
            WorkflowStatusModel row = new DeviceWorkflow { WorkflowUuid = Id1, DeviceUuid = Id2, Status = WorkflowStatus.Failed }.ToWorkflowStatusEntity();
            DeviceWorkflow back = row.ToDeviceWorkflowModel();

            Assert.Equal((Id1.ToString(), Id2.ToString(), "Failed"), (row.WorkflowUuid, row.ContextIdentifier, row.Status));
            // LastModifiedOn must equal whatever value the conversion wrote into the row.
            Assert.Equal((Id1, Id2, WorkflowStatus.Failed, row.LastModifiedOn), (back.WorkflowUuid, back.DeviceUuid, back.Status, back.LastModifiedOn));

            var existing = new WorkflowStatusModel();
            // With an existing row as argument, the converter fills that row and returns it.
            Assert.Same(existing, back.ToWorkflowStatusEntity(existing));
        }

        [Fact]
        public void DeviceStepStatusGoesBothWays()
        {
            // The C# escapes give the JSON text {"path":"C:\\"}, whose value is the
            // single-backslash path C:\ checked below.
            var step = new DeviceWorkflowStep
            {
                StepUuid = Id1, WorkflowUuid = Id2, DeviceUuid = Id3, Status = WorkflowStepStatus.Failed, Reason = "disk full",
                Input = JObject.Parse("{\"path\":\"C:\\\\\"}"), Output = new JArray(1, 2), ExecutionErrorCode = ExecutionErrorCode.FromValue("E42"), IsErrorCaught = true,
                AttemptedRetryPlan = new Retry { ErrorEquals = new List<string> { "Busy" }, MaxAttempts = 2 },
            };

            WorkflowStepStatusModel row = step.ToWorkflowStepStatusEntity();
            // The status row holds no workflow id, so Id2 is passed in and must appear as
            // WorkflowUuid.
            DeviceWorkflowStep back = row.ToDeviceWorkflowStepModel(Id2);

            // The error code is stored as its Value "E42".
            Assert.Equal((Id1.ToString(), Id3.ToString(), "Failed", "disk full", "E42"), (row.StepUuid, row.ContextIdentifier, row.Status, row.Reason, row.ExecutionErrorCode));
            // The Reason text fills both Reason and StepStatusReason.Reason.
            Assert.Equal((Id1, Id2, Id3, WorkflowStepStatus.Failed, "disk full", "disk full"), (back.StepUuid, back.WorkflowUuid, back.DeviceUuid, back.Status, back.Reason, back.StepStatusReason.Reason));
            // Input and Output survive as JSON, and the retry plan keeps MaxAttempts 2.
            Assert.Equal(("C:\\", 2, "E42", true, 2), ((string)back.Input["path"], back.Output.Count(), back.ExecutionErrorCode.Value, back.IsErrorCaught, back.AttemptedRetryPlan.MaxAttempts));

            // MapWithReason builds StepStatusReason from the Reason text; the result's Uuid is
            // null although the input had "u".
            WorkflowStepModel mapped = new WorkflowStepModel { Uuid = "u", Status = "Completed", StepName = "install", Reason = "ok" }.MapWithReason();
            Assert.Equal(("Completed", "install", "ok", (string)null), (mapped.Status, mapped.StepName, mapped.StepStatusReason.Reason, mapped.Uuid));
        }

        [Fact]
        public void EmptyStatusIsReadAsPending()
        {
            // An empty Status text reads as Pending, and a step row with no Status at all reads as
            // Pending too.
            DeviceWorkflow workflow = new WorkflowStatusModel { WorkflowUuid = Id1.ToString(), ContextIdentifier = Id2.ToString(), Status = string.Empty }.ToDeviceWorkflowModel();
            DeviceWorkflowStep step = new WorkflowStepStatusModel { StepUuid = Id1.ToString(), ContextIdentifier = Id2.ToString() }.ToDeviceWorkflowStepModel(Id3);

            Assert.Equal(WorkflowStatus.Pending, workflow.Status);
            Assert.Equal(WorkflowStepStatus.Pending, step.Status);
            // LastModifiedOn must not stay at DateTime.MinValue even though the row never sets it.
            Assert.NotEqual(DateTime.MinValue, step.LastModifiedOn);
            // No reason text gives a null StepStatusReason.
            Assert.Null(step.StepStatusReason);
        }

        [Fact]
        public void ReasonIsStoredAsTextOrAsJsonWithAdditionalInformation()
        {
            // The detailed step has additional information; the bare one has an empty JObject and
            // no Reason text.
            var detailed = new DeviceWorkflowStep { Reason = "blocked", StepStatusReason = new WorkflowStepStatusReason { Reason = "blocked", AdditionalInformation = JObject.Parse("{\"window\":\"night\"}") } };
            var bare = new DeviceWorkflowStep { StepStatusReason = new WorkflowStepStatusReason { Reason = "blocked", AdditionalInformation = new JObject() } };

            // With additional information present, the Reason column holds a JSON object.
            string json = detailed.ToWorkflowStepStatusEntity().Reason;
            WorkflowStepStatusReason read = DbEntityExtensions.GetReasonFromDbEntity(json);

            Assert.StartsWith("{", json);
            Assert.Equal(("blocked", "night"), (read.Reason, (string)read.AdditionalInformation["window"]));
            // With empty additional information and no Reason text, an empty string is stored and
            // the nested "blocked" is lost.
            Assert.Equal(string.Empty, bare.ToWorkflowStepStatusEntity().Reason);
            // A JSON object without a Reason property comes back whole as the Reason text.
            Assert.Equal("{\"Other\":1}", DbEntityExtensions.GetReasonFromDbEntity("{\"Other\":1}").Reason);
            // Empty text yields a null reason.
            Assert.Null(DbEntityExtensions.GetReasonFromDbEntity(string.Empty));
        }
    }
}
