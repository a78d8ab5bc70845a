/*
 * Converts between storage records, which keep identifiers as text, enums as their names and
 * nested objects as JSON strings, and the domain objects used for scripts, time windows,
 * desired-state actions, overrides, conflict state and workflows. Most To* methods build a new
 * object in one direction. The Update* methods and the methods with an optional entity parameter
 * copy values onto a record the caller already holds, and return that same instance. Parsing is
 * strict in some places, where Guid.Parse, new Guid and Enum.Parse throw on bad text, and lenient
 * in others, where Enum.TryParse and int.TryParse fall back to defaults. Step reasons are written
 * as either JSON or plain text by ToWorkflowStepStatusEntity, and GetReasonFromDbEntity reads back
 * either form.
 */
using AW.Win32.Agent.Entity;
using AW.Win32.Agent.Entity.Script;
using Core.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using EvteTo.UEM.DesiredStateManagement.Entity;
using EvteTo.UEM.DesiredStateManagement.Entity.ConflictResolution;
using EvteTo.UEM.DesiredStateManagement.Entity.Overrides;
using EvteTo.UEM.TimeWindow.Entities;
using EvteTo.UEM.WorkflowEngine;
using EvteTo.UEM.WorkflowEngine.Entity;

namespace Storage.Common
{
    /// <summary>
    /// Class used as data converter between storage adapter and database object.
    /// </summary>
    public static class DbEntityExtensions
    {
        /// <summary>
        /// Get DistinctBy from list of entities.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Holds the keys seen so far, compared with TKey's default equality, so the first
            // element with a given key wins and later ones are skipped. Because the method uses
            // yield, nothing runs until the result is enumerated, and each enumeration starts with
            // an empty set. Example: elements with keys a, b, a yield only the first two.
            HashSet<TKey> seenKeys = new HashSet<TKey>();

            foreach (TSource element in source)
            {
                if (seenKeys.Contains(keySelector(element)))
                {
                    continue;
                }

                seenKeys.Add(keySelector(element));
                yield return element;
            }
        }

        /// <summary>
        /// Update ScriptExecutionDetails.
        /// </summary>
        public static ScriptExecutionDetailsModel UpdateScriptExecutionDetail(this ScriptExecutionDetailsModel existing, ScriptExecutionDetailsModel model)
        {
            // Copies the execution result fields from model onto the existing record and returns
            // that same instance. Identifiers and any other fields not listed keep their stored
            // values.
            existing.ExecutionStatus = model.ExecutionStatus;
            existing.ExecutionTime = model.ExecutionTime;
            existing.LastExecutionTime = model.LastExecutionTime;
            existing.ExecutionErrors = model.ExecutionErrors;
            existing.ExecutionStatus = model.ExecutionStatus;
            existing.ExecutionResult = model.ExecutionResult;
            existing.ExecutionLogs = model.ExecutionLogs;
            return existing;
        }

        /// <summary>
        /// Create the ScriptVariableModel list from the script variables.
        /// </summary>
        /// <param name="script"> it has Script object contains all the information of the Script data.</param>
        public static List<ScriptVariableModel> ToScriptVariableModel(this Script script, Guid scriptUuid)
        {
            // Produces one row per script variable, all linked to scriptUuid. Each row gets a new
            // random Id, so converting the same script twice gives rows with different ids. The
            // lookup flag is stored as its ToString text.
            return script.ScriptVariables.Select(variable => new ScriptVariableModel
            {
                ScriptUuid = scriptUuid.ToString(),
                Id = Guid.NewGuid().ToString(),
                Name = variable.Name,
                Value = variable.Value,
                IsLooKUpValue = variable.IsLookUpValue.ToString(),
            }).ToList();
        }

        /// <summary>
        /// Builds a new details record keyed by scriptUuid. String fields that are null or
        /// whitespace are stored as an empty string, so none of these columns receives null. A
        /// missing TimeOut becomes 120.
        /// </summary>
        public static ScriptDetailsModel ToScriptDetailsModel(this Script script, Guid scriptUuid)
        {
            return new ScriptDetailsModel
            {
                ScriptUuid = string.IsNullOrWhiteSpace(scriptUuid.ToString()) ? string.Empty : scriptUuid.ToString(),
                ScriptData = string.IsNullOrWhiteSpace(script.ScriptData) ? string.Empty : script.ScriptData,
                AllowedInCatalog = string.IsNullOrWhiteSpace(script.AllowedInCatalog.ToString()) ? string.Empty : script.AllowedInCatalog.ToString(),
                ExecutionArchitecture = string.IsNullOrWhiteSpace(script.ExecutionArchitecture) ? string.Empty : script.ExecutionArchitecture,
                ExecutionContext = string.IsNullOrWhiteSpace(script.ExecutionContext) ? string.Empty : script.ExecutionContext,
                Name = string.IsNullOrWhiteSpace(script.Name) ? string.Empty : script.Name,
                OgName = string.IsNullOrWhiteSpace(script.OgName) ? string.Empty : script.OgName,
                OgUuid = string.IsNullOrWhiteSpace(script.OgUuid.ToString()) ? string.Empty : script.OgUuid.ToString(),
                Platform = string.IsNullOrWhiteSpace(script.Platform) ? string.Empty : script.Platform,
                ScriptType = string.IsNullOrWhiteSpace(script.ScriptType) ? string.Empty : script.ScriptType,
                TimeOut = script.TimeOut ?? 120,
                VersionUuid = string.IsNullOrWhiteSpace(script.VersionUuid.ToString()) ? string.Empty : script.VersionUuid.ToString(),
            };
        }

        /// <summary>
        /// Update ScriptDetailsModel.
        /// </summary>
        public static ScriptDetailsModel UpdateScriptDetailModel(this Script script, ScriptDetailsModel scriptDetailsModel)
        {
            // Applies the same field mapping as ToScriptDetailsModel to an existing record, but
            // leaves ScriptUuid alone so the record keeps its key. Any field added to one of the
            // two methods needs the same change in the other.
            scriptDetailsModel.ScriptData = string.IsNullOrWhiteSpace(script.ScriptData) ? string.Empty : script.ScriptData;
            scriptDetailsModel.AllowedInCatalog = string.IsNullOrWhiteSpace(script.AllowedInCatalog.ToString()) ? string.Empty : script.AllowedInCatalog.ToString();
            scriptDetailsModel.ExecutionArchitecture = string.IsNullOrWhiteSpace(script.ExecutionArchitecture) ? string.Empty : script.ExecutionArchitecture;
            scriptDetailsModel.ExecutionContext = string.IsNullOrWhiteSpace(script.ExecutionContext) ? string.Empty : script.ExecutionContext;
            scriptDetailsModel.Name = string.IsNullOrWhiteSpace(script.Name) ? string.Empty : script.Name;
            scriptDetailsModel.OgName = string.IsNullOrWhiteSpace(script.OgName) ? string.Empty : script.OgName;
            scriptDetailsModel.OgUuid = string.IsNullOrWhiteSpace(script.OgUuid.ToString()) ? string.Empty : script.OgUuid.ToString();
            scriptDetailsModel.Platform = string.IsNullOrWhiteSpace(script.Platform) ? string.Empty : script.Platform;
            scriptDetailsModel.ScriptType = string.IsNullOrWhiteSpace(script.ScriptType) ? string.Empty : script.ScriptType;
            // A null timeout falls back to 120, the same default that ToScriptDetailsModel uses.
            scriptDetailsModel.TimeOut = script.TimeOut ?? 120;
            scriptDetailsModel.VersionUuid = string.IsNullOrWhiteSpace(script.VersionUuid.ToString()) ? string.Empty : script.VersionUuid.ToString();
            return scriptDetailsModel;
        }

        /// <summary>
        /// Reads a stored time window into the device-facing shape. Uuid must be valid Guid text or
        /// Guid.Parse throws, and Schedules must hold a JSON array of BaseSchedule. Type or
        /// TimeZone text that names no enum member falls back to the enum's default instead of
        /// throwing; Enum.TryParse also accepts numeric text such as "1". The integer Version is
        /// turned into text, which is the reverse of the parse in ToTimeWindowEntity.
        /// </summary>
        public static DeviceTimeWindow ToDeviceTimeWindow(this TimeWindowModel entity)
        {
            return new DeviceTimeWindow
            {
                TimeWindowUuid = Guid.Parse(entity.Uuid),
                Name = entity.Name,
                Schedules = JsonConvert.DeserializeObject<ICollection<BaseSchedule>>(entity.Schedules),
                Type = Enum.TryParse(entity.Type, out TimeWindowType type) ? type : default(TimeWindowType),
                TimeZone = Enum.TryParse(entity.TimeZone, out TimeWindowTimeZone timeZone) ? timeZone : default(TimeWindowTimeZone),
                Version = entity.Version.ToString(),
                IsActive = entity.IsActive,
                LastUpdatedOn = entity.LastUpdatedOn,
            };
        }

        /// <summary>
        /// Same mapping as ToDeviceTimeWindow, except that Version stays an int and LastUpdatedOn
        /// is not copied.
        /// </summary>
        public static TimeWindow ToTimeWindowModel(this TimeWindowModel entity)
        {
            return new TimeWindow
            {
                TimeWindowUuid = Guid.Parse(entity.Uuid),
                Name = entity.Name,
                Schedules = JsonConvert.DeserializeObject<ICollection<BaseSchedule>>(entity.Schedules),
                Type = Enum.TryParse(entity.Type, out TimeWindowType type) ? type : default(TimeWindowType),
                TimeZone = Enum.TryParse(entity.TimeZone, out TimeWindowTimeZone timeZone) ? timeZone : default(TimeWindowTimeZone),
                Version = entity.Version,
                IsActive = entity.IsActive,
            };
        }

        public static TimeWindowModel ToTimeWindowEntity(this DeviceTimeWindow model)
        {
            // Version is text on the model but an int in storage. Text such as "v2" throws
            // InvalidCastException before any record is built.
            if (!int.TryParse(model.Version, out int version))
            {
                throw new InvalidCastException("Time window Version type mismatch");
            }

            // Enums are stored by name through ToString, which is the form the TryParse calls in
            // the reading methods expect. LastUpdatedOn is stamped with local time and is not
            // taken from the model.
            return new TimeWindowModel
            {
                Uuid = model.TimeWindowUuid.ToString(),
                Name = model.Name,
                Schedules = JsonConvert.SerializeObject(model.Schedules),
                Type = model.Type.ToString(),
                TimeZone = model.TimeZone.ToString(),
                Version = version,
                LastUpdatedOn = DateTime.Now,
                IsActive = model.IsActive,
            };
        }

        public static void UpdateTimeWindowEntity(this DeviceTimeWindow model, TimeWindowModel entity)
        {
            // The version check runs before any assignment, so when it throws, the passed entity
            // is left unchanged. Uuid is never overwritten, so the record keeps its identity.
            if (!int.TryParse(model.Version, out int version))
            {
                throw new InvalidCastException("Time window Version type mismatch");
            }

            entity.Name = model.Name;
            entity.Schedules = JsonConvert.SerializeObject(model.Schedules);
            entity.Type = model.Type.ToString();
            entity.TimeZone = model.TimeZone.ToString();
            entity.Version = version;
            entity.LastUpdatedOn = DateTime.Now;
            entity.IsActive = model.IsActive;
        }

        /// <summary>
        /// Select is lazy and AsQueryable only wraps the in-memory sequence, so queries on the
        /// result run as LINQ to Objects. Parse errors from ToActionEntity therefore appear when
        /// the result is enumerated, not when this method is called.
        /// </summary>
        public static IQueryable<ActionEntity> ToActionEntityList(this List<DsmActionStoreModel> dsmActionStores)
        {
            return dsmActionStores.Select(x => x.ToActionEntity()).AsQueryable<ActionEntity>();
        }

        public static ActionEntity ToActionEntity(this DsmActionStoreModel dsmActionStore)
        {
            // All four uuid columns must hold valid Guid text, and ResourceType must exactly name
            // an enum member, otherwise Enum.Parse throws. Source is always set to "HUB" whatever
            // the stored Source column holds.
            ActionEntity actionEntity = new ActionEntity
            {
                ActionId = dsmActionStore.ActionId,
                ActionType = dsmActionStore.ActionType,
                ActionUuid = Guid.Parse(dsmActionStore.ActionUuid),
                UserUuid = Guid.Parse(dsmActionStore.UserUuid),
                DeviceUuid = Guid.Parse(dsmActionStore.DeviceUuid),
                ResourceUuid = Guid.Parse(dsmActionStore.ResourceUuid),
                ResourceType = (ResourceType)Enum.Parse(typeof(ResourceType), dsmActionStore.ResourceType),
                Source = "HUB",
                Sources = dsmActionStore.Sources,
                Policy = dsmActionStore.Policy,
                Target = dsmActionStore.Target,
                Version = dsmActionStore.Version,
                MetaData = dsmActionStore.Metadata,
            };
            // The status object uses ActionId both as its own id and as its link, and points back
            // to actionEntity, which forms a one-to-one pair. The Status text must name an
            // ActionStatus member.
            actionEntity.ActionStatus = new ActionStatusEntity
            {
                ActionId = dsmActionStore.ActionId,
                ActionStatusId = dsmActionStore.ActionId,
                Action = actionEntity,
                LastModifiedTime = dsmActionStore.LastModifiedOn,
                Status = (ActionStatus)Enum.Parse(typeof(ActionStatus), dsmActionStore.Status)
            };
            return actionEntity;
        }

        /// <summary>
        /// Reverse of ToActionEntity. ActionUuid is a newly generated Guid rather than the entity's
        /// own, and both timestamps are set to the current UTC time. ActionStatus must be non-null
        /// because Status is read from it.
        /// </summary>
        public static DsmActionStoreModel ToDsmActionStoreEntity(this ActionEntity actionEntity)
        {
            return new DsmActionStoreModel
            {
                ActionId = actionEntity.ActionId,
                ActionType = actionEntity.ActionType.ToString(),
                ActionUuid = Guid.NewGuid().ToString(),
                DeviceUuid = actionEntity.DeviceUuid.ToString(),
                ResourceUuid = actionEntity.ResourceUuid.ToString(),
                UserUuid = actionEntity.UserUuid.ToString(),
                Target = actionEntity.Target,
                Status = actionEntity.ActionStatus.Status.ToString(),
                ResourceType = actionEntity.ResourceType.ToString(),
                Version = actionEntity.Version,
                Source = actionEntity.Source,
                Sources = actionEntity.Sources,
                Policy = actionEntity.Policy,
                Metadata = actionEntity.MetaData,
                CreatedOn = DateTime.UtcNow,
                LastModifiedOn = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Create ConflictResolutionStateModel from entity
        /// </summary>
        public static List<ConflictResolutionStateModel> ToConflictResolutionStateModel(this DsmConflictStateModel dsmConflictState)
        {
            // The ConflictExecutionTrail column holds a JSON array, and the whole trail is
            // returned as a list of state models.
            return JsonConvert.DeserializeObject<List<ConflictResolutionStateModel>>(dsmConflictState.ConflictExecutionTrail);
        }

        /// <summary>
        /// Create ResourceExecutionHierarchy from entity
        /// </summary>
        public static ResourceExecutionHierarchy ToResourceExecutionHierarchy(this DsmConflictStateModel dsmConflictState)
        {
            // ResourceType text must name an enum member. The hierarchy column holds a JSON array
            // of nodes, which is passed together with the identifier to the constructor.
            var resourceType = (ResourceType)Enum.Parse(typeof(ResourceType), dsmConflictState.ResourceType);
            var resourceHierarchyNode = JsonConvert.DeserializeObject<ResourceHierarchyNode[]>(dsmConflictState.ResourceHierarchyNode);
            return new ResourceExecutionHierarchy(dsmConflictState.ResourceIdentifier, resourceType, resourceHierarchyNode);
        }

        public static Override ToOverrideModel(this OverrideModel entity)
        {
            // The required fields are parsed strictly. The three uuids go through Guid.Parse,
            // ResourceType and OverrideType through Enum.Parse, and SourceInfo and Policy are
            // deserialized from JSON, so bad text in any of them throws.
            Override model = new Override
            {
                OverrideId = entity.Id,
                UserUuid = Guid.Parse(entity.UserUuid),
                DeviceUuid = Guid.Parse(entity.DeviceUuid),
                ResourceUuid = Guid.Parse(entity.ResourceUuid),
                ResourceType = (ResourceType)Enum.Parse(typeof(ResourceType), entity.ResourceType),
                ActionType = entity.ActionType,
                Target = entity.Target,
                Source = entity.Source,
                SourceInfo = JsonConvert.DeserializeObject<SourceInfo>(entity.SourceInfo),
                Policy = JsonConvert.DeserializeObject<ResourcePolicy>(entity.Policy),
                MetaData = entity.Metadata,
                OverrideType = (OverrideType)Enum.Parse(typeof(OverrideType), entity.OverrideType),
                Version = entity.Version,
            };
            // Status and both timestamps are optional in storage. An empty status or a missing
            // time leaves the model's own default in place.
            if (!string.IsNullOrEmpty(entity.Status))
            {
                model.Status = (OverrideStatus)Enum.Parse(typeof(OverrideStatus), entity.Status);
            }
            if (entity.CreatedTime.HasValue)
            {
                model.CreatedTime = entity.CreatedTime.Value;
            }
            if (entity.LastModifiedTime.HasValue)
            {
                model.LastModifiedTime = entity.LastModifiedTime.Value;
            }
            return model;
        }

        public static OverrideModel ToOverrideEntity(this Override model)
        {
            // Id is not copied here, unlike ToOverrideModel, which reads it. Enums are written by
            // name and the two object fields are written as JSON.
            OverrideModel entity = new OverrideModel
            {
                UserUuid = model.UserUuid.ToString(),
                DeviceUuid = model.DeviceUuid.ToString(),
                ResourceUuid = model.ResourceUuid.ToString(),
                ResourceType = model.ResourceType.ToString(),
                ActionType = model.ActionType.ToString(),
                Target = model.Target,
                Source = model.Source,
                SourceInfo = JsonConvert.SerializeObject(model.SourceInfo),
                Policy = JsonConvert.SerializeObject(model.Policy),
                Metadata = model.MetaData,
                OverrideType = model.OverrideType.ToString(),
                Version = model.Version,
            };
            if (model.Status.HasValue)
            {
                entity.Status = model.Status.Value.ToString();
            }

            // A missing CreatedTime is stamped with local now, so new rows always have a creation
            // time. LastModifiedTime stays unset when the model has none.
            if (model.CreatedTime.HasValue)
            {
                entity.CreatedTime = model.CreatedTime.Value;
            }
            else
            {
                entity.CreatedTime = DateTime.Now;
            }

            if (model.LastModifiedTime.HasValue)
            {
                entity.LastModifiedTime = model.LastModifiedTime.Value;
            }

            return entity;
        }

        public static OverrideModel UpdateOverride(this OverrideModel entity, Override model)
        {
            // This is a partial update. An empty Guid, a null or empty string, or a null object
            // means "keep the stored value", so a caller can send only the fields that changed.
            if (model.UserUuid != Guid.Empty)
            {
                entity.UserUuid = model.UserUuid.ToString();
            }

            if (model.DeviceUuid != Guid.Empty)
            {
                entity.DeviceUuid = model.DeviceUuid.ToString();
            }

            if (model.ResourceUuid != Guid.Empty)
            {
                entity.ResourceUuid = model.ResourceUuid.ToString();
            }

            // ResourceType, ActionType and OverrideType are always overwritten, so a caller that
            // leaves them at their defaults writes the default names.
            entity.ResourceType = model.ResourceType.ToString();
            entity.ActionType = model.ActionType.ToString();
            if (!string.IsNullOrEmpty(model.Target))
            {
                entity.Target = model.Target;
            }

            if (!string.IsNullOrEmpty(model.Source))
            {
                entity.Source = model.Source;
            }

            if (model.SourceInfo != null)
            {
                entity.SourceInfo = JsonConvert.SerializeObject(model.SourceInfo);
            }

            if (model.Policy != null)
            {
                entity.Policy = JsonConvert.SerializeObject(model.Policy);
            }

            if (!string.IsNullOrEmpty(model.MetaData))
            {
                entity.Metadata = model.MetaData;
            }

            if (model.Status != null)
            {
                entity.Status = model.Status.Value.ToString();
            }

            entity.OverrideType = model.OverrideType.ToString();
            if (!string.IsNullOrEmpty(model.Version))
            {
                entity.Version = model.Version;
            }

            if (model.CreatedTime != null)
            {
                entity.CreatedTime = model.CreatedTime.Value;
            }

            // When no LastModifiedTime is supplied, the update is stamped with local now, so each
            // call records a modification time.
            if (model.LastModifiedTime != null)
            {
                entity.LastModifiedTime = model.LastModifiedTime.Value;
            }
            else
            {
                entity.LastModifiedTime = DateTime.Now;
            }

            return entity;
        }

        public static List<WorkflowTrigger> ToWorkflowTrigger(this List<WorkflowTriggerModel> entities)
        {
            // Builds one trigger per row, in order. Type or event text that cannot be parsed falls
            // back to the enum default. The schedule value becomes minutes when it is numeric, so
            // "15" gives 15, while "" or "15m" give 0.
            List<WorkflowTrigger> workflowTriggers = new List<WorkflowTrigger>();
            foreach (var entity in entities)
            {
                var trigger = new WorkflowTrigger();
                trigger.TriggerId = entity.WorkflowTriggerId;
                trigger.TriggerType = Enum.TryParse<TriggerType>(entity.TriggerType, out TriggerType triggerType) ? triggerType : default(TriggerType);
                trigger.TriggerEventValue = Enum.TryParse<TriggerEvent>(entity.EventTriggerValue, out TriggerEvent val) ? val : default(TriggerEvent);
                trigger.ScheduleTriggerValueInMins = int.TryParse(entity.SchedulerTriggerValue, out int minsint) ? minsint : 0;
                trigger.DeviceStateEvents = entity.DeviceStateEvents;
                workflowTriggers.Add(trigger);
            }

            return workflowTriggers;
        }

        /// <summary>
        /// Reverse of ToWorkflowTrigger. Each trigger is flattened into a row tagged with the
        /// bundle id, and minutes are stored as text, so 15 becomes "15".
        /// </summary>
        public static IEnumerable<WorkflowTriggerModel> ToTriggers(this WorkflowConfig workflowConfig)
        {
            List<WorkflowTriggerModel> triggerModels = new List<WorkflowTriggerModel>();
            foreach (var trigger in workflowConfig.Triggers)
            {
                var triggerModel = new WorkflowTriggerModel();
                triggerModel.ConfigBundleId = workflowConfig.ConfigBundleId.ToString();
                triggerModel.EventTriggerValue = trigger.TriggerEventValue.ToString();
                triggerModel.SchedulerTriggerValue = trigger.ScheduleTriggerValueInMins.ToString();
                triggerModel.TriggerType = trigger.TriggerType.ToString();
                // Device state events are copied only for DeviceState event triggers that have a
                // non-null list; other rows keep the model's default.
                if (trigger.TriggerEventValue == TriggerEvent.DeviceState && trigger.DeviceStateEvents != null)
                {
                    triggerModel.DeviceStateEvents = trigger.DeviceStateEvents.ToList();
                }

                triggerModels.Add(triggerModel);
            }

            return triggerModels;
        }

        /// <summary>
        /// Uuid and StartAt must be Guid text, or new Guid throws. Steps are converted eagerly with
        /// ToList, so one bad step makes the whole call fail.
        /// </summary>
        public static Workflow ToWorkflowModel(this WorkflowModel entity)
        {
            return new Workflow
            {
                Comment = entity.Comment,
                WorkflowName = entity.Name,
                StartAt = new Guid(entity.StartAt),
                Version = entity.Version,
                SchemaVersion = entity.SchemaVersion,
                WorkflowUuid = new Guid(entity.Uuid),
                Steps = entity.WorkflowSteps.Select(s => s.ToWorkflowStepModel()).ToList(),
            };
        }

        /// <summary>
        /// Type is parsed ignoring case, so "task" and "Task" map to the same member. Catches,
        /// Retries and TimeWindowPolicy are optional JSON columns, and a null column stays null.
        /// </summary>
        public static WorkflowStep ToWorkflowStepModel(this WorkflowStepModel entity)
        {
            return new WorkflowStep
            {
                StepUuid = new Guid(entity.Uuid),
                StepName = entity.StepName,
                Type = (StateType)Enum.Parse(typeof(StateType), entity.Type, true),
                Children = entity.Children,
                End = entity.End,
                Next = entity.Next,
                Parameters = entity.Parameters,
                Resource = entity.Resource,
                Scope = entity.Scope,
                WorkflowUuid = new Guid(entity.WorkflowUuid),
                Catches = entity.Catches != null ? JsonConvert.DeserializeObject<List<Catch>>(entity.Catches) : null,
                Retries = entity.Retries != null ? JsonConvert.DeserializeObject<List<Retry>>(entity.Retries) : null,
                TimeoutSeconds = (int)entity.TimeoutSeconds,
                TimeWindowPolicy = entity.TimeWindowPolicy != null ? JsonConvert.DeserializeObject<TimeWindowPolicy>(entity.TimeWindowPolicy) : null,
            };
        }

        public static DeviceWorkflowStep ToDeviceWorkflowStepModel(this WorkflowStepStatusModel entity, Guid workflowUuid)
        {
            // An entity whose LastModifiedOn was never set (MinValue) is stamped with UTC now.
            // This also changes the passed entity, not only the result.
            if (entity.LastModifiedOn == DateTime.MinValue)
            {
                entity.LastModifiedOn = DateTime.UtcNow;
            }

            // An empty status is read as Pending; otherwise the status is parsed ignoring case.
            // Input and Output are parsed as JSON tokens. The stored reason is decoded twice: once
            // as the full object and once for its text.
            return new DeviceWorkflowStep
            {
                StepUuid = new Guid(entity.StepUuid),
                Status = string.IsNullOrEmpty(entity.Status)
                ? WorkflowStepStatus.Pending : (WorkflowStepStatus)Enum.Parse(typeof(WorkflowStepStatus), entity.Status, true),
                DeviceUuid = new Guid(entity.ContextIdentifier),
                WorkflowUuid = workflowUuid,
                LastModifiedOn = entity.LastModifiedOn,
                Input = entity.Input != null ? JToken.Parse(entity.Input) : null,
                Output = entity.Output != null ? JToken.Parse(entity.Output) : null,
                ExecutionErrorCode = entity.ExecutionErrorCode != null ? EvteTo.UEM.WorkflowEngine.Enums.ExecutionErrorCode.FromValue(entity.ExecutionErrorCode) : null,
                IsErrorCaught = entity.IsErrorCaught,
                AttemptedRetryPlan = entity.AttemptedRetryPlan != null ? JsonConvert.DeserializeObject<Retry>(entity.AttemptedRetryPlan) : null,
                StepStatusReason = GetReasonFromDbEntity(entity.Reason),
                Reason = GetReasonFromDbEntity(entity.Reason)?.Reason,
            };
        }

        /// <summary>
        /// Reuses the passed entity when one is given and creates one otherwise; either way that
        /// instance is returned. LastModifiedOn is set to local now on every call.
        /// </summary>
        public static WorkflowStatusModel ToWorkflowStatusEntity(this DeviceWorkflow model, WorkflowStatusModel entity = null)
        {
            if (entity == null)
            {
                entity = new WorkflowStatusModel();
            }

            entity.WorkflowUuid = model.WorkflowUuid.ToString();
            entity.Status = model.Status.ToString();
            entity.ContextIdentifier = model.DeviceUuid.ToString();
            entity.LastModifiedOn = DateTime.Now;
            return entity;
        }

        public static DeviceWorkflow ToDeviceWorkflowModel(this WorkflowStatusModel entity)
        {
            // Uses the same MinValue-to-UTC-now stamping as ToDeviceWorkflowStepModel, which also
            // changes the passed entity. An empty status becomes Pending.
            if (entity.LastModifiedOn == DateTime.MinValue)
            {
                entity.LastModifiedOn = DateTime.UtcNow;
            }

            return new DeviceWorkflow
            {
                WorkflowUuid = new Guid(entity.WorkflowUuid),
                Status = string.IsNullOrEmpty(entity.Status) ? WorkflowStatus.Pending : (WorkflowStatus)Enum.Parse(typeof(WorkflowStatus), entity.Status, true),
                DeviceUuid = new Guid(entity.ContextIdentifier),
                LastModifiedOn = entity.LastModifiedOn,
            };
        }

        public static WorkflowStepStatusModel ToWorkflowStepStatusEntity(this DeviceWorkflowStep model, WorkflowStepStatusModel entity = null)
        {
            // Reuses the passed record when one is given, so fields not assigned below keep their
            // old values.
            if (entity == null)
            {
                entity = new WorkflowStepStatusModel();
            }

            entity.StepUuid = model.StepUuid.ToString();
            entity.Status = model.Status.ToString();
            entity.ContextIdentifier = model.DeviceUuid.ToString();
            entity.LastModifiedOn = DateTime.Now;
            entity.Reason = model.Reason;
            entity.Input = model.Input?.ToString();
            entity.Output = model.Output?.ToString();
            entity.ExecutionErrorCode = model.ExecutionErrorCode?.Value;
            entity.IsErrorCaught = model.IsErrorCaught;
            // The reason is stored as JSON only when StepStatusReason has non-empty Reason text
            // and AdditionalInformation with at least one value. Otherwise the plain model.Reason
            // is stored, and null becomes an empty string. GetReasonFromDbEntity reads back either
            // form. Example: Reason "Timeout" with AdditionalInformation {"code":5} is stored as
            // JSON, while AdditionalInformation {} stores model.Reason instead.
            if (model.StepStatusReason != null && !string.IsNullOrEmpty(model.StepStatusReason.Reason) && model.StepStatusReason.AdditionalInformation != null && model.StepStatusReason.AdditionalInformation.HasValues)
            {
                entity.Reason = JsonConvert.SerializeObject(model.StepStatusReason);
            }
            else
            {
                entity.Reason = model.Reason == null ? string.Empty : model.Reason;
            }

            // A null retry plan leaves the existing column value on a reused record instead of
            // clearing it.
            if (model.AttemptedRetryPlan != null)
            {
                entity.AttemptedRetryPlan = JsonConvert.SerializeObject(model.AttemptedRetryPlan);
            }

            return entity;
        }

        public static WorkflowConfigMapModel ToConfigMapEntry(this WorkflowConfig workflowConfig)
        {
            // Builds one mapping row that links a workflow uuid to a config bundle id.
            return new WorkflowConfigMapModel
            {
                WorkflowUuid = workflowConfig.WorkflowUuid.ToString(),
                ConfigBundleUuid = workflowConfig.ConfigBundleId.ToString()
            };
        }

        public static WorkflowModel ToWorkflowEntity(this Workflow model)
        {
            // Type is always an empty string. Steps are converted with ToWorkflowStepEntity, which
            // keeps catches, retries and time window policies as JSON.
            return new WorkflowModel
            {
                Comment = model.Comment,
                Name = model.WorkflowName,
                StartAt = model.StartAt.ToString(),
                Version = model.Version,
                SchemaVersion = model.SchemaVersion,
                Uuid = model.WorkflowUuid.ToString(),
                Type = string.Empty,
                WorkflowSteps = model.Steps.Select(s => s.ToWorkflowStepEntity()).ToList()
            };
        }

        public static WorkflowModel ToWorkflowEntity(this DeviceWorkflow model)
        {
            // Fills only the identity fields; StartAt receives the current local time as text.
            return new WorkflowModel
            {
                Uuid = model.WorkflowUuid.ToString(),
                Type = string.Empty,
                StartAt = DateTime.Now.ToString(),

            };
        }

        public static WorkflowStepModel ToWorkflowStepEntity(this WorkflowStep model)
        {
            return new WorkflowStepModel
            {
                Uuid = model.StepUuid.ToString(),
                StepName = model.StepName,
                Type = model.Type.ToString(),
                Children = model.Children,
                End = model.End,
                Next = model.Next,
                Parameters = model.Parameters,
                Resource = model.Resource,
                Scope = model.Scope,
                WorkflowUuid = model.WorkflowUuid.ToString(),
                Catches = model.Catches != null ? JsonConvert.SerializeObject(model.Catches) : null,
                Retries = model.Retries != null ? JsonConvert.SerializeObject(model.Retries) : null,
                TimeoutSeconds = model.TimeoutSeconds,
                TimeWindowPolicy = model.TimeWindowPolicy != null ? JsonConvert.SerializeObject(model.TimeWindowPolicy) : null,
            };
        }

        public static WorkflowStepModel ToWorkflowStepEntity(this DeviceWorkflowStep model)
        {
            // Builds a minimal step row from device status, with StepName set to the same text as
            // the step uuid.
            return new WorkflowStepModel
            {
                Uuid = model.StepUuid.ToString(),
                StepName = model.StepUuid.ToString(),
                WorkflowUuid = model.WorkflowUuid.ToString(),
                LastModifiedOn = model.LastModifiedOn
            };
        }

        public static WorkflowStepModel MapWithReason(this WorkflowStepModel stepModel)
        {
            // Returns a new model with just these four fields, with the stored reason decoded into
            // a structured reason. All other fields keep their defaults.
            WorkflowStepStatusReason reason = GetReasonFromDbEntity(stepModel.Reason);
            return new WorkflowStepModel
            {
                Status = stepModel.Status,
                StepName = stepModel.StepName,
                StepStatusReason = reason,
                LastModifiedOn = stepModel.LastModifiedOn
            };
        }

        public static WorkflowStepStatusReason GetReasonFromDbEntity(string reason)
        {
            // Null or empty text means there is no reason, so the method returns null.
            if (String.IsNullOrEmpty(reason))
            {
                return null;
            }

            WorkflowStepStatusReason reasonObj = null;

            try
            {
                // Text that is not JSON, or JSON of another shape, raises a JsonException, which
                // is caught and leaves reasonObj null.
                reasonObj = JsonConvert.DeserializeObject<WorkflowStepStatusReason>(reason);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // Do not throw exception. We explicitly want to return this object even if it was normal string,
                // and not json serialzed WorkflowStepStatusReason object.
            }

            // A failed parse, JSON null, or an object without Reason text is replaced by a wrapper
            // that holds the raw text. Example: "Disk full" gives Reason "Disk full", while JSON
            // that carries a Reason keeps the deserialized object with its additional information.
            if (string.IsNullOrWhiteSpace(reasonObj?.Reason))
            {
                reasonObj = new WorkflowStepStatusReason
                {
                    Reason = reason
                };
            }

            return reasonObj;
        }
    }
}
