/*
 * Builds the content of a generated C header whose base file name is "Os_Cfg" from one operating
 * system configuration. When the file is being saved, OnFileSaving fills the shared
 * GeneratedCodeFile in a fixed order: preprocessor definitions first, then the control block
 * macros, then function forward declarations. Most of the content comes from static helpers on the
 * other Os*CompileUnit classes, which either append into a collection passed to them or return a
 * statement that is appended here. The operatingSystem and targetPlatform fields, set once in the
 * constructor, are the only inputs these steps read.
 */
namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
  using System;
  using System.Linq;
  using torneTec.Common.CCodeDom;
  using torneTec.Common.CCodeDom.CCodeMembers;
  using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
  using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.CodeGeneration;
  using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;

  /// <summary>
  /// Code compile unit for common configuration data.
  /// </summary>
  class OsConfigurationCodeCompileUnit : GeneratedHeaderFile
  {
    #region Constructor

    /// <summary>
    /// Initialize an instance of the class <see cref="OsConfigurationCodeCompileUnit"/>.
    /// </summary>
    /// <param name="operatingSystem">
    /// The <see cref="IOperatingSystemView" /> the code for should be created.
    /// </param>
    /// <param name="codeGenerator">
    /// The code generator instance used to generate code for the
    /// <paramref name="operatingSystem"/>.
    /// </param>
    /// <param name="targetPlatform">
    /// The target platform to generate code for.
    /// </param>
    public OsConfigurationCodeCompileUnit(IOperatingSystemView operatingSystem, OsCodeGenerator codeGenerator, ITargetPlatform targetPlatform)
      : base("Os_Cfg", codeGenerator)
    {
      // Both references are stored as given and are not used until OnFileSaving builds the header,
      // so a missing configuration shows up only at save time.
      this.operatingSystem = operatingSystem;
      this.targetPlatform = targetPlatform;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Called when the file is saving.
    /// </summary>
    protected override void OnFileSaving()
    {
      // The description is assigned here, at save time, rather than in the constructor.
      this.Description = "This file contains the configuration for the " +
                         "OSEK Operating System module.";
      // Definitions and control blocks both append to the same Defines collection, so this call
      // order fixes their order in the header. It also places the ID and constant groups ahead of
      // the control block macros.
      this.CreateDefinitions();

      this.CreateControlBlocks();

      // The exact, case-sensitive comparison means a configuration whose only task is IDLE_LOOP
      // gets neither the comment nor the task declarations. With tasks {IDLE_LOOP, T1}, Any finds
      // T1 and both are emitted.
      if (this.operatingSystem.Tasks.Any(task => !string.Equals(
        task.Name, "IDLE_LOOP", StringComparison.InvariantCulture)))
      {
        this.GeneratedCodeFile.FunctionDeclarations.Add(
          new CCodeCommentStatement("OS tasks forward declarations."));

        OsCodeForwardDeclarationCompileUnit.CreateForwardTaskDeclarations(
          this.GeneratedCodeFile.FunctionDeclarations, this.operatingSystem);
      }

      // Callback declarations are added whether or not the task block above ran, and always after
      // it.
      OsCodeForwardDeclarationCompileUnit.CreateForwardCallbackDeclarations(
        this.GeneratedCodeFile.FunctionDeclarations, this.operatingSystem);      
    }

    #endregion

    #region Private members

    /// <summary>
    /// Creates the define statements of the configuration.
    /// </summary>
    private void CreateDefinitions()
    {
      //---------------------------------------------------------
      // PLATFORM SPECIFICATION
      //---------------------------------------------------------
      var stmt = new CCodeMultiDefineStatement();
      // The helper fills stmt with the platform macros for the desired target platform. Each group
      // below gets a fresh CCodeMultiDefineStatement, so the groups stay separate entries in
      // Defines.
      OsCodeDefineCompileUnit.CreatePlatformSpecification(
        stmt,
        this.operatingSystem,
        this.targetPlatform.DesiredTargetPlatform);
      this.GeneratedCodeFile.Defines.Add(stmt);

      //---------------------------------------------------------
      // CONSTANTS
      //---------------------------------------------------------
      stmt = new CCodeMultiDefineStatement();
      // Constants are emitted for every configuration, with no emptiness check.
      OsCodeDefineCompileUnit.CreateConstants(
        stmt,
        this.operatingSystem);
      this.GeneratedCodeFile.Defines.Add(stmt);

      //---------------------------------------------------------
      // APPMODE_IDS
      //---------------------------------------------------------
      stmt = new CCodeMultiDefineStatement();
      // Application mode IDs are also emitted unconditionally, even when the configuration has no
      // modes.
      OsCodeDefineCompileUnit.CreateApplicationModeIds(
        stmt,
        this.operatingSystem);
      this.GeneratedCodeFile.Defines.Add(stmt);

      //---------------------------------------------------------
      // OSDEFAULTAPPMODE
      //---------------------------------------------------------
      var ccStatement = new CCodeDefineStatement(
        "OSDEFAULTAPPMODE",
        this.operatingSystem.DefaultApplicationMode.ItemId.ToCodeExpression(OsConstants.AppModeType))
      {
        Comment = "Default application mode"
      };
      // The define built above reads DefaultApplicationMode.ItemId, so this step requires a
      // default application mode to be set. The ID is typed with the application mode type.
      this.GeneratedCodeFile.Defines.Add(ccStatement);

      // The empty statement separates the single OSDEFAULTAPPMODE define from the ID groups that
      // follow.
      this.GeneratedCodeFile.Defines.Add(
        new CCodeEmptyStatement());

      //---------------------------------------------------------
      // TASK_IDS
      //---------------------------------------------------------
      if (this.operatingSystem.Tasks.Any())
      {
        // Task IDs are generated only when at least one task exists. Unlike the forward
        // declaration check, IDLE_LOOP alone is enough to produce this group.
        stmt = new CCodeMultiDefineStatement();
        OsCodeDefineCompileUnit.CreateTaskIds(
          stmt,
          this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(stmt);
      }

      //---------------------------------------------------------
      // BASIC SAMPLING TASKS
      //---------------------------------------------------------
      if (this.operatingSystem.ApplicationModes.Any())
      {
        // BASIC_RATE_TASKS starts without a value; its expression is filled in below.
        ccStatement = new CCodeDefineStatement("BASIC_RATE_TASKS");

        var expColl = new CCodeExpressionCollection();
        // The helper appends one entry per item it produces into expColl. The whole collection
        // then becomes the macro's value.
        OsCodeDefineCompileUnit.CreateBasicRateTasks(
          expColl,
          this.operatingSystem);
        ccStatement.Expression = expColl;

        ccStatement.Comment = "Basic sampling tasks for all application modes";
        // The generator already skips this block when there are no application modes. The added
        // preprocessor guard also makes the C compiler check NUMBER_OF_APPMODES > 0 when the
        // header is compiled.
        ccStatement.SurroundWithIfStatement(
          "NUMBER_OF_APPMODES".ToCodeExpression().GreaterThan(0));
        this.GeneratedCodeFile.Defines.Add(ccStatement);
      }

      //---------------------------------------------------------
      // BASE RATE TASK
      //---------------------------------------------------------
      this.GeneratedCodeFile.Defines.Add(
        OsCodeDefineCompileUnit.CreateBaseRateTask(this.operatingSystem));

      //---------------------------------------------------------
      // SCHED_TBL_IDS
      //---------------------------------------------------------
      if (this.operatingSystem.ScheduleTables.Any())
      {
        // Schedule table, alarm, counter and event groups follow one pattern: a group is created
        // only when its collection is non-empty. Empty collections therefore leave no trace in the
        // header.
        stmt = new CCodeMultiDefineStatement();
        OsCodeDefineCompileUnit.CreateSchedTblIds(
          stmt,
          this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(stmt);
      }

      //---------------------------------------------------------
      // ALARM_IDS
      //---------------------------------------------------------
      if (this.operatingSystem.Alarms.Any())
      {
        // Alarm IDs, only when alarms exist.
        stmt = new CCodeMultiDefineStatement();
        OsCodeDefineCompileUnit.CreateAlarmIds(
          stmt,
          this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(stmt);
      }

      //---------------------------------------------------------
      // COUNTER_IDS
      //---------------------------------------------------------
      if (this.operatingSystem.Counters.Any())
      {
        // Counter IDs, only when counters exist.
        stmt = new CCodeMultiDefineStatement();
        OsCodeDefineCompileUnit.CreateCounterIds(
          stmt,
          this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(stmt);
      }

      //---------------------------------------------------------
      // EVENT_MASKS
      //---------------------------------------------------------
      if (this.operatingSystem.Events.Any())
      {
        // Event masks, only when events exist.
        stmt = new CCodeMultiDefineStatement();
        OsCodeDefineCompileUnit.CreateEventMasks(
          stmt,
          this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(stmt);
      }
      
      //---------------------------------------------------------
      // RESOURCE_DEFINITIONS
      //---------------------------------------------------------
      if (this.operatingSystem.Resources.Any())
      {
        // Resource defines come from the local helper and use each resource's ItemId as the value.
        this.GeneratedCodeFile.Defines.Add(this.CreateResourceDefinitionItem());
      }

      //---------------------------------------------------------
      // OS_HOOKS
      //---------------------------------------------------------
      stmt = new CCodeMultiDefineStatement();
      // Hook macros are emitted unconditionally and are the last group of definitions.
      OsCodeDefineCompileUnit.CreateOsHooks(
        stmt,
        this.operatingSystem);
      this.GeneratedCodeFile.Defines.Add(stmt);
    }

    /// <summary>
    /// Create control block definitions.
    /// </summary>
    private void CreateControlBlocks()
    {
      // Separates the control block section from the definitions added before it.
      this.GeneratedCodeFile.Defines.Add(
        new CCodeEmptyStatement());
      // Task priority macros are added before any control block. The resource control block refers
      // to these priority define names. The DAQ raster helper appends to Defines directly instead
      // of returning a statement.
      this.GeneratedCodeFile.Defines.Add(
        OsCodeTaskCompileUnit.CreateTaskPriorityDefinitionItem(this.operatingSystem));
      OsCodeTaskCompileUnit.CreateTaskDaqRasterDefinitionItem(
        this.operatingSystem, this.GeneratedCodeFile.Defines);

      this.GeneratedCodeFile.Defines.Add(
        new CCodeEmptyStatement());
      
      this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement(
        "Task control block for operating system configurations " + 
        "with context switch and stack support."));
      var colStatement = new CCodeExpressionCollection();
      // The flag selects the variant: true builds the task control block with context switch and
      // stack data.
      OsCodeTaskCompileUnit.CreateTaskControlBlock(colStatement,this.operatingSystem,true);
      this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
        "OS_TASK_CONTROL_BLOCK_WITH_STACKS", colStatement));
      
      this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());

      this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement(
        "Task control block for operating system configurations without context switch and stack support."));
      colStatement = new CCodeExpressionCollection();
      // Both variants are always emitted under different macro names, so the C side can choose one
      // at compile time.
      OsCodeTaskCompileUnit.CreateTaskControlBlock(colStatement, this.operatingSystem, false);
      this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
        "OS_TASK_CONTROL_BLOCK_WITHOUT_STACKS", colStatement));
      
      // The three schedule table blocks test the same condition separately. Each one adds its own
      // separator, comment and macro.
      if (this.operatingSystem.ScheduleTables.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Schedule Table control block."));
        OsCodeSchedTblCompileUnit.CreateSchedTblControlBlock(colStatement, this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_SCHEDULE_TABLES_CONTROL_BLOCK", colStatement));
      }

      if (this.operatingSystem.ScheduleTables.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Schedule Table exec control block."));
        // This block fills its own fresh collection, separate from the schedule table control
        // block's collection.
        OsCodeSchedTblCompileUnit.CreateSchedTblExecControlBlock(colStatement, this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_SCHEDULE_TABLES_EXEC_CONTROL_BLOCK", colStatement));
      }     

      if (this.operatingSystem.ScheduleTables.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Expiry Point control block."));
        // One collection is shared across all tables, so OS_EXPIRY_POINTS_CONTROL_BLOCK
        // concatenates the expiry points of every table, in the order the tables enumerate.
        foreach (var tbl in this.operatingSystem.ScheduleTables)
        {
          OsCodeSchedTblCompileUnit.CreateExpiryPointControlBlock(
            colStatement, tbl, this.operatingSystem);
        }
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_EXPIRY_POINTS_CONTROL_BLOCK", colStatement));
      }      

      if (this.operatingSystem.Alarms.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Alarm control block."));
        // The alarm helper fills the collection from the whole configuration in one call.
        OsCodeAlarmCompileUnit.CreateAlarmControlBlock(colStatement,this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_ALARM_CONTROL_BLOCK", colStatement));
      }

      if (this.operatingSystem.Counters.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Counter control block."));
        // Counter control block, only when counters exist; it is built the same way as the alarm
        // block.
        OsCodeCounterCompileUnit.CreateCounterControlBlock(colStatement,this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_COUNTER_CONTROL_BLOCK", colStatement));
      }

      if (this.operatingSystem.Resources.Any())
      {
        colStatement = new CCodeExpressionCollection();
        // Each resource contributes one nested collection as one row, in the order Resources
        // enumerates.
        foreach (var res in this.operatingSystem.Resources)
        {
          colStatement.Add(this.CreateResourceControlBlockItem(res));
        }
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Resource control block."));
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_RESOURCE_CONTROL_BLOCK", colStatement));
      }

      // The ISR control block is emitted for every configuration. It holds exactly one row, built
      // below.
      colStatement = new CCodeExpressionCollection();
      this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
      this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Interrupt service routine (ISR) control block."));

      var innerColl = new CCodeExpressionCollection();      
      // The single ISR entry always names Tsk_IDLE_LOOP, whatever the configuration contains.
      innerColl.Add(new CCodePrimitiveExpression(
        "Tsk_IDLE_LOOP",
        "Interrupt service routine for idle loop."));
      // Wrapping innerColl inside colStatement nests the entry one level deep, so the macro holds
      // one row rather than a bare value.
      colStatement.Add(innerColl);
      this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
        "OS_ISR_CONTROL_BLOCK", colStatement));

      if (this.operatingSystem.ScheduleTables.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Expiry Points Event Table"));
        // Event list for expiry points, built from all schedule tables.
        OsCodeSchedTblCompileUnit.CreateExpiryPointEventList(colStatement, this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_EXPIRY_POINTS_EVENTS", colStatement));
      }

      if (this.operatingSystem.ScheduleTables.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Expiry Points Event/Tasks Table"));
        // Combined event and task list for expiry points.
        OsCodeSchedTblCompileUnit.CreateExpiryPointEventTaskList(colStatement, this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_EXPIRY_POINTS_EVENT_TASKS", colStatement));
      }

      if (this.operatingSystem.ScheduleTables.Any())
      {
        colStatement = new CCodeExpressionCollection();
        this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
        this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Expiry Points Event/Tasks Table"));
        // Task list for expiry points.
        OsCodeSchedTblCompileUnit.CreateExpiryPointTaskList(colStatement, this.operatingSystem);
        this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_EXPIRY_POINTS_TASKS", colStatement));
      }
      // The hardware counter list is emitted even when no counters exist. What it contains is left
      // entirely to the helper.
      colStatement = new CCodeExpressionCollection();
      this.GeneratedCodeFile.Defines.Add(new CCodeEmptyStatement());
      this.GeneratedCodeFile.Defines.Add(new CCodeCommentStatement("Hardware counter list"));
      // This is the last macro added to Defines before OnFileSaving moves on to the function
      // declarations.
      OsCodeCounterCompileUnit.CreateHardwareCounterList(colStatement, this.operatingSystem);
      this.GeneratedCodeFile.Defines.Add(new CCodeDefineStatement(
          "OS_HARDWARE_COUNTER", colStatement));
    }

    /// <summary>
    /// Creates a resource control block item.
    /// </summary>
    /// <param name="resource">The current resource.</param>
    /// <returns> Returns the resource control block item.</returns>
    private ICCodeExpression CreateResourceControlBlockItem(IResource resource)
    {
      // The returned row has six fields in a fixed order: priority, replaced priority, property,
      // occupied flag, owner and level counter. The generated C initializer relies on that order.
      var res = new CCodeExpressionCollection();
      res.Comment = "Definition for resource " + resource.Name;
      // The exact, case-sensitive match on RES_SCHEDULER gives the scheduler resource the maximum
      // priority. Every other resource takes its priority from its highest acquiring task.
      if (!string.Equals(resource.Name, "RES_SCHEDULER", StringComparison.InvariantCulture))
      {
        if (resource.HighestTaskAcquiring != null)
        {
          // Uses the priority define name of the acquiring task rather than a number. For example,
          // a resource whose highest acquirer is task T3 gets T3's priority macro as its first
          // field.
          res.Add(
            OsCodeTaskCompileUnit.GetTaskPriorityDefineName(resource.HighestTaskAcquiring).ToCodeExpression(
              string.Format("Resource priority. (Resource is occupied by task {0})",
                resource.HighestTaskAcquiring.Name)));
        }
        else
        {
          // With no acquiring task, the priority is a literal 0 typed with the priority type.
          res.Add(0.ToCodeExpression(
              OsConstants.PrioType, "Resource priority. (Resource is not occupied by any high-priority task)"));
        }
      }
      else
      {
        // Scheduler resource: priority OS_TASKPRIORITY_MAX.
        res.Add("OS_TASKPRIORITY_MAX".ToCodeExpression("Resource priority. The scheduler can be obtained to acquire the highest task priority."));
      }

      // Replaced priority starts at 0, typed with the same priority type as the first field.
      res.Add(new CCodePrimitiveExpression(
        "0",
        OsConstants.PrioType,
        "Replaced priority."));
      // The property macro is formed by prefixing the resource type text with OS_RESOURCE_.
      res.Add(new CCodePrimitiveExpression(
        "OS_RESOURCE_" + resource.GetResourceType(),
        "Resource property."));
      // The remaining fields give the initial runtime state: not occupied, owned by IDLE_LOOP, and
      // a level counter of 0. They are identical for every resource.
      res.Add(new CCodePrimitiveExpression(
        "OS_FALSE",
        "Is occupied?"));
      res.Add(new CCodePrimitiveExpression(
        "IDLE_LOOP",
        "Owner task."));
      res.Add(new CCodePrimitiveExpression(
        "0",
        "Resource level counter."));
      return res;
    }

    /// <summary>
    /// Creates the resource definition item.
    /// </summary>
    /// <returns> Returns the resource definition item.</returns>
    private CCodeMultiDefineStatement CreateResourceDefinitionItem()
    {
      // One define per resource, named after the resource and valued with its ItemId typed as the
      // resource type. Names are not checked, so two resources with the same name produce two
      // defines with that name.
      var stmt = new CCodeMultiDefineStatement();
      stmt.Comment = "Definition of resources";
      foreach (var res in this.operatingSystem.Resources)
      {
        stmt.Defines.Add(new CCodeDefineStatement(
              res.Name,
              new CCodePrimitiveExpression(res.ItemId, OsConstants.ResourceType),
              "Definition of resource " + res.Name));
      }
      // Returned to CreateDefinitions, which adds it only when at least one resource exists.
      return stmt;
    }

    #endregion

    #region Fields

    /// <summary>
    /// The <see cref="IOperatingSystemView" /> the code for should be created.
    /// </summary>
    private readonly IOperatingSystemView operatingSystem;

    /// <summary>
    /// The target platform to generate the code for.
    /// </summary>
    private readonly ITargetPlatform targetPlatform;

    #endregion
  }
}
