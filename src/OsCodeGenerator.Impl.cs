namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using torneTec.Selvoro.Common.Libraries.BuilderCore.Messages;
  using torneTec.Selvoro.Common.Libraries.BuilderCore.VariableDescription;
  using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
  using torneTec.Selvoro.Common.Libraries.BuilderTypes.IO;
  using torneTec.Selvoro.Common.Libraries.BuilderTypes.Messages;
  using torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology;
  using torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription;
  using torneTec.Selvoro.Common.Libraries.CodeGenerationBase;
  using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Exception;
  using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.MetaData;
  using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.VariableDescription;
  using torneTec.Selvoro.Common.Libraries.SelvoroTypes;
  using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
  using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Exceptions;
  using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;
  using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView;
  using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits;
  using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Validation;

  /// <summary>
  /// Code generator for the AUTOSAR operating system module.
  /// </summary>
  [CodeGenerationProvider(typeof(IOs), "AutosarOs")]
  public class OsCodeGenerator : FrameCodeGeneratorBase<IOperatingSystemView>, ICodeGenerator
  {
    /// <summary>
    /// Creates the module view.
    /// </summary>
    /// <returns>The module view.</returns>
    protected override IOperatingSystemView CreateModuleViewInternal()
    {
      try
      {
        IOs moduleConfiguration = this.Configuration.GetModuleConfigurationByDefinitionReference<IOs>(this.Properties.ModuleConfigurationDefinitionReference);
        OperatingSystemModuleView moduleView = new OperatingSystemModuleView(moduleConfiguration);
        
        // A view with errors is discarded. Null is returned, and ValidateInternal then fails.
        if (!moduleView.HasErrors)
        {
          return moduleView;
        }
      }
      catch (Exception e)
      {
        CodeGenerationExceptionHandler.ManageUnhandledException(e);
      }

      return null;
    }

    /// <summary>
    /// Performs an internal validation.
    /// </summary>
    /// <returns><c>true</c> if the validation was successful, otherwise<c>false</c>.</returns>
    protected override bool ValidateInternal()
    {
      // Without a module view, validation fails. The root context is still submitted and removed,
      // so the message tree stays balanced.
      bool result = this.ModuleView != null;

      ISubmittedMessage submittedMessage = new Messages.RootContextOsValidation(this.Name).SubmitWithContext();

      try
      {
        if (result)
        {
          OsCodeCompileUnitValidation.Validate(this.ModuleView);

          //// Validate for OSEK rules of Alarms
          foreach (var item in this.ModuleView.Alarms)
          {
            item.Validate();
          }
        }
      }
      finally
      {
        // The context is removed in finally, so a throwing validator cannot leave it open for
        // later messages.
        RawBuilderMessage.RemoveContext();
      }

      // Messages submitted under the context during validation also count as failure, not only
      // exceptions.
      result &= !submittedMessage.HasErrors;

      return result;
    }

    /// <summary>
    /// Edits the source code files.
    /// </summary>
    /// <param name="codeFiles">The source code files.</param>
    /// <returns><c>true</c> if the source code compile unit was updated successfully, otherwise<c>false</c>.</returns>
    protected override bool StartCodeGenerationInternal(ICodeFileCollection codeFiles)
    {
      try
      {
        var mainCompileUnit = new OsFrameCompileUnit(this.ModuleView, this);
        // The frame unit is saved before the configuration unit. If the first save throws, the
        // second is never created.
        this.Save(mainCompileUnit);

        var configurationData = new OsConfigurationCodeCompileUnit(this.ModuleView, this, this.RecentTargetPlatform);
        this.Save(configurationData);

        return true;
      }
      catch (OsCodeGeneratorException)
      {
        // Generator-specific exceptions produce a user message. Any other exception goes to the
        // common handler. Both paths return false.
        new Messages.CodeGenerationError().Submit();
      }
      catch (Exception e)
      {
        CodeGenerationExceptionHandler.ManageUnhandledException(e);
      }

      return false;
    }

    /// <summary>
    /// Provides accessible variables.
    /// </summary>
    /// <param name="variables">Accessible variables.</param>
    protected override void GetAccessibleVariablesInternal(IVariableDescriptorGroup variables)
    {
      variables.ReadableName = "OperatingSystem";

      foreach (ITask item in this.ModuleView.Tasks)
      {
        // The name comparison is exact and case-sensitive. A task named "idle_loop" would still be
        // listed.
        if (String.Equals(item.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
        {
          // Don't show idle loop task in variable list
          continue;
        }

        IVariableDescriptorGroup taskGroup = new VariableDescriptorGroup(variables, item.Name);

        RawVariableDescriptor priorityVariable = new RawVariableDescriptor(item.Name + "_priority", BaseType.UInt8, "g_TaskPriorities");
        priorityVariable.WriteAccess = VariableWriteAccess.ReadOnly;
        // The priority is read from g_TaskPriorities at index ItemId, counted in UInt8 steps.
        // ItemId has to match the task's position in the generated array.
        priorityVariable.Offset.Add(new OffsetItem(BaseType.UInt8) { Count = item.ItemId });
        taskGroup.AddVariableDescriptor(priorityVariable);

        RawVariableDescriptor taskCallCountVariable = new RawVariableDescriptor(item.Name + "_taskCallCount", BaseType.UInt32, "g_NumberOfTaskInvocations");
        taskCallCountVariable.WriteAccess = VariableWriteAccess.ReadOnly;
        // The same indexing by ItemId, in UInt32 steps, into g_NumberOfTaskInvocations.
        taskCallCountVariable.Offset.Add(new OffsetItem(BaseType.UInt32) { Count = item.ItemId });
        taskGroup.AddVariableDescriptor(taskCallCountVariable);

        // These descriptors have no offset, so every task points at the start of the same symbol.
        RawVariableDescriptor overrunCountVariable = new RawVariableDescriptor(item.Name + "_overrunCount", BaseType.UInt32, "g_MockTaskOverruns");
        overrunCountVariable.WriteAccess = VariableWriteAccess.ReadOnly;
        taskGroup.AddVariableDescriptor(overrunCountVariable);

        RawVariableDescriptor turnaroundTimeVariable = new RawVariableDescriptor(item.Name + "_turnaroundTime", BaseType.UInt32, "g_MockTaskTurnAround");
        turnaroundTimeVariable.WriteAccess = VariableWriteAccess.ReadOnly;
        taskGroup.AddVariableDescriptor(turnaroundTimeVariable);

        variables.AddVariableDescriptorGroup(taskGroup);
      }
    }

    /// <summary>
    /// Updates the top down data based on the information generated by the top level module view.
    /// </summary>
    /// <param name="vpuTopology">A reference to the vpu topology for the target platform.</param>
    /// <returns><c>true</c> if the update was successful, otherwise, <c>false</c>.</returns>
    protected override bool UpdateVpuTopologyInternal(IVpuTopology vpuTopology)
    {
      if (vpuTopology == null)
      {
        return false;
      }

      // The hardware tick time comes from the system timer resolution.
      vpuTopology.OperatingSystemHardwareTickTime = this.ModuleView.SystemTimer.TimeResolution;

      //  Raster Topology
      vpuTopology.MeasurementRasters.Clear();

      var currentApplicationMode = this.ModuleView.DefaultApplicationMode;

      //  First: All tasks available in measurement get their raster id increased by one
      foreach (var item in this.ModuleView.Tasks.Where(taskItem => taskItem.IsAvailableForMeasurement))
      {
        var sampleTime = this.GetSampleTimeForTask(currentApplicationMode, item);

        // Raster id 0 is kept for the idle loop, so every measured task is shifted up by one. Add
        // throws if two tasks share a name.
        vpuTopology.MeasurementRasters.Add(item.Name, new KeyValuePair<uint, double>(Convert.ToUInt32(item.RasterId + 1), sampleTime));
      }

      //  Second: All tasks NOT available in measurement get raster ids following the highest task raster id
      uint firstRasterId = Convert.ToUInt32(this.ModuleView.Tasks.Max(item => item.RasterId) + 2);

      foreach (var item in this.ModuleView.Tasks.Where(taskItem => !taskItem.IsAvailableForMeasurement))
      {
        var sampleTime = this.GetSampleTimeForTask(currentApplicationMode, item);

        if (!String.Equals(item.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
        {
          vpuTopology.MeasurementRasters.Add(item.Name, new KeyValuePair<uint, double>(firstRasterId, sampleTime));
          // Each unmeasured task, except the idle loop, takes the next free id, so these ids never
          // repeat.
          firstRasterId++;
        }
        else
        {
          // Don't show IDLE task for measurements, so assign raster id 0
          vpuTopology.MeasurementRasters.Add(item.Name, new KeyValuePair<uint, double>(0U, sampleTime));
        }
      }

      return true;
    }

    /// <summary>
    /// Gets the sample time for a task and application mode. 
    /// If there is no explicit sample rate for an application mode, the sample rate of the default app mode is taken instead.
    /// </summary>
    /// <param name="applicationMode">The application mode.</param>
    /// <param name="task">The task.</param>
    /// <returns>The task's sample time for the queried application mode.</returns>
    private double GetSampleTimeForTask(IApplicationMode applicationMode, ITask task)
    {
      // Without a sample time for the task, -1 is used
      double sampleTime = -1;

      bool found = false;
      foreach (KeyValuePair<IApplicationMode, double> item in task.SampleTimesPerApplicationMode)
      {
        // Application modes are compared by reference, not by value.
        if (item.Key == applicationMode)
        {
          sampleTime = item.Value;
          found = true;
          break;
        }
      }

      // Lookup order: first the requested mode, then NoApplicationMode. The guard stops the
      // recursion after one step, because the second call passes NoApplicationMode itself. If
      // neither mode has an entry, the result stays -1.
      if (!found && applicationMode != ApplicationMode.NoApplicationMode)
      {
        sampleTime = this.GetSampleTimeForTask(ApplicationMode.NoApplicationMode, task);
      }

      return sampleTime;
    }
  }
}
