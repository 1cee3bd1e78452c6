/*
 * Builds and refreshes a panel of input controls, one for each visible string-input variable of
 * the loaded configuration, and narrows each control's choices to the values whose logic the
 * current input can satisfy. Controls are found by name: a panel keyed "pnl" plus the variable
 * name, holding a child keyed by the bare name. ControlPopulator.Populate parses the string input,
 * asks PossibleStringInputCalculator for each variable's allowed values, and hands them to the
 * populator for the control's exact type. That populator replaces items only when they differ,
 * then restores the selection. RebuildControls recreates everything from configFileData and is
 * guarded by the RebuildingControls flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;


namespace Calterex.Selection
{
    public static partial class Selection
    {
        public partial class SelectionInputControl : UserControl
        {
            #region Properties

            /// <summary>
            /// assigns all the selections included in the possible input list
            /// </summary>
            public void SelectAll()
            {
                // Each visible variable's control is looked up and, by its exact type, set so that
                // every choice it offers is taken: all items of a list box, the first entry of a
                // combo box that has none chosen, or every check of a checked combo box.
                for (int i = 0; i < this.configFileData.variableCollection.SI.Length; i++)
                {
                    Variable variable = this.configFileData.variableCollection.SI[i];
                    if (!variable.stringInputDefinition.invisible)
                    {
                        // The lookup follows the naming scheme used when the controls were built:
                        // a panel keyed "pnl" plus the variable name inside flwMain, holding a
                        // child keyed by the variable name itself.
                        Control control = this.flwMain.Controls["pnl" + variable.name].Controls[variable.name];
                        // The comparison uses the exact runtime type, so a class derived from
                        // ListBox would not take this branch and would go on to the checked-combo
                        // test instead.
                        if (control.GetType() == typeof(ListBox))
                        {
                            ListBox lstBox = (ListBox)control;
                            // Only items that are not yet selected are set, so items already
                            // selected see no repeated selection change.
                            for (int j = lstBox.Items.Count - 1; j >= 0; j--)
                            {
                                if (!lstBox.GetSelected(j))
                                    lstBox.SetSelected(j, true);
                            }
                        }
                        else if (control.GetType() == typeof(ComboBox))
                        {
                            ComboBox cmbBox = (ComboBox)control;
                            try
                            {
                                // A combo box holds one choice, so "all" here means picking the
                                // first entry when nothing is chosen, and an existing choice is
                                // kept. With no items, setting index 0 throws, and the empty catch
                                // leaves the box unselected.
                                if (cmbBox.SelectedIndex == -1)
                                    cmbBox.SelectedIndex = 0;
                            }
                            catch { }
                        }
                        else
                        {
                            // Any other control reaches the library check, and only controls that
                            // pass it are changed; anything it rejects is left as it is.
                            if (DevExpressManager.CheckIfCheckedComboBoxEdit(control))
                            {
                                SelectAllDevexControl(control);
                            }
                        }
                    }
                }
            }

            private static void SelectAllDevexControl(Control control)
            {
                // The direct cast depends on the caller having confirmed the type with
                // DevExpressManager.CheckIfCheckedComboBoxEdit; any other control would make it
                // throw InvalidCastException.
                DevExpress.XtraEditors.CheckedComboBoxEdit cmbEdit = (DevExpress.XtraEditors.CheckedComboBoxEdit)control;
                cmbEdit.CheckAll();
            }

            /// <summary>
            /// resets the controls to the state they were after the configuration file was loaded
            /// </summary>
            public void Reset()
            {
                // Rebuilding from configFileData brings the controls back to how they were first
                // created. If a rebuild is already running, the guard inside makes this call do
                // nothing.
                RebuildControls();
            }

            /// <summary>
            /// initializes / updates the languages of the controls
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(LanguageType.English)]
            [Description("Language of the child controls. Only languages defined in the configuration file will be used")]
            public LanguageType Language
            {
                get
                {
                    return _Language;
                }
                set
                {
                    // Assigning the current language again does nothing, which avoids a full
                    // rebuild of every control. The field is stored before the update, so anything
                    // read during the rebuild sees the new language.
                    if (value != _Language)
                    {
                        _Language = value;
                        LanguageManager.UpdateControlLanguage(this);
                    }
                }
            }

            /// <summary>
            /// Index of the configuration file used by the control. Can only be set through LoadConfigurationFile() Method
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(-1)]
            [Description("Index of the configuration file used by the control. Can only be set through LoadConfigurationFile() Method")]
            public int ConfigurationFileIndex
            {
                get { return m; }
                private set { m = value; }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Rebuilds the controls
            /// </summary>
            private void RebuildControls()
            {
                // The flag stops re-entry. If something raised during the rebuild calls back into
                // this method, the nested call returns at once instead of clearing controls that
                // are still being created.
                if (RebuildingControls)
                    return;
                RebuildingControls = true;
                try
                {
                    try
                    {
                        // Clearing removes every child, including the string-input text box and
                        // the information label. Those two are added back after
                        // ControlCreator.Create, so they always come after the variable panels in
                        // the flow order.
                        flwMain.Controls.Clear();
                        ControlCreator.Create(flwMain, configFileData, this);
                        flwMain.Controls.Add((Control)txtStringInput);
                        flwMain.Controls.Add((Control)lblInformation);
                    }
                    catch
                    {
                        throw;
                    }
                }
                finally
                {
                    // Resetting the flag in finally means a failed rebuild still leaves it false,
                    // so later rebuilds are not blocked for good.
                    RebuildingControls = false;
                }
                // The value-changed handler is called with a null sender and null arguments once
                // the controls have been recreated. It runs only after a rebuild that finished: an
                // exception skips it, and so does the early return of the guard.
                ValueChangedTriggerEvent(null, null);
            }

            /// <summary>
            /// Minimum width of the controls
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(120)]
            [Description("Minimum width of a control, in pixels")]
            public int ControlMinimumWidth
            {
                get { return n; }
                // Setting the width only stores it; nothing here rebuilds or resizes controls that
                // already exist.
                set { n = value; }
            }

            protected override void Dispose(bool disposing)
            {
                // The handler is detached only on an explicit dispose, and only when components
                // exists. Detaching stops configFileData's event from keeping a reference to this
                // control and from calling ResetDueToConfigFileReLoad after disposal.
                if (disposing && (components != null))
                {
                    if (configFileData != null)
                        configFileData.ConfigurationFileLoaded -= ResetDueToConfigFileReLoad;
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Fills the information label with the configuration's company and version, the loaded
            /// pricing license version and the versions of three libraries, one per line, followed
            /// by a usage note.
            /// </summary>
            private void RefreshConfigFileInformation()
            {
                // When no configuration is loaded, every value reads N/A and none of the Selection
                // version methods is called, so those lookups happen only when data is present.
                bool isLoaded = configFileData != null;
                string information;
                information = "";
                information += "Company: " + (isLoaded ? configFileData.generalInformation.CompanyName : "N/A") + Environment.NewLine;
                information += "Selection version: " + (isLoaded ? configFileData.generalInformation.ConfigFileVersion.ToString() : "N/A") + Environment.NewLine;
                information += "Pricing version: " + (isLoaded ? Selection.GetLoadedPriceLicenseVersion().ToString() : "N/A") + Environment.NewLine;
                information += "Selection DLL: " + (isLoaded ? Selection.GetVersion().ToString() : "N/A") + Environment.NewLine;
                information += "LordeRio DLL: " + (isLoaded ? Selection.GetVersionLordeRioDLL().ToString() : "N/A") + Environment.NewLine;
                information += "Pricing DLL: " + (isLoaded ? Selection.GetVersionPriceDLL().ToString() : "N/A") + Environment.NewLine;
                information += Environment.NewLine;
                // The note is appended in both cases. It matches PopulateTextbox, which writes a
                // text box's values separated by semicolons.
                information += "Note: Use SemiColon ';'" + Environment.NewLine +
                "in order to provide multiple values" + Environment.NewLine +
                "in TextBoxes.";
                lblInformation.Text = information;
                // The label takes the width of ControlAndLabelWidth; its height is not set here.
                lblInformation.Width = ControlAndLabelWidth;
                
            }

            /// <summary>
            /// defines the alignment of the controls and the labels
            /// </summary>
            [Category("CalterexProperties")]
            [DefaultValue(LabelAlignmentType.SideBySide)]
            [Description("Alignment of the labels in respect to the input controls")]
            public LabelAlignmentType LabelAlignment
            {
                get { return o; }
                // As with the other layout properties, assigning this only stores the value; no
                // rebuild is triggered here.
                set { o = value; }
            }

            #endregion

            #region Control Populator

            private static partial class ControlPopulator
            {

                /// <summary>
                /// populates the controls with the possible input entries based on the other control states
                /// </summary>
                public static void Populate(string stringInput, Control controlContainingControls, ConfigFileData configFileData, int ListBoxMaximumHeight, LanguageType languageType)
                {
                    // Without configuration data there are no variables to look up, so nothing is
                    // populated.
                    if (configFileData == null)
                        return;
                    try
                    {
                        StringInputData[] previousInput = null;
                        // A parse failure is swallowed and leaves previousInput null. Every
                        // control is then populated as if there were no input: only values without
                        // logic are offered, and no parsed selection is passed on.
                        try
                        {
                            previousInput = StringInputReader.Read(stringInput, configFileData.variableCollection, false, false);
                        }
                        catch { }
                        for (int i = 0; i < configFileData.variableCollection.SI.Length; i++)
                        {
                            Variable variable = configFileData.variableCollection.SI[i];
                            if (variable.stringInputDefinition.invisible)
                                continue;
                            // Both lookups are tested for null, so a variable whose panel or
                            // control was not created is skipped instead of stopping the loop.
                            Control control = controlContainingControls.Controls["pnl" + variable.name];
                            if (control == null)
                                continue;
                            Control control1 = control.Controls[variable.name];
                            if (control1 == null)
                                continue;
                            // The allowed values are filtered against the whole parsed input. The
                            // selection comes only from the first parsed entry, read at the
                            // variable's index, and is null when nothing was parsed.
                            ControlValue possibleValues = PossibleStringInputCalculator.Calculate(previousInput, variable, configFileData, languageType);
                            StringInputVariableData selectedStringInputVariableData = (previousInput != null && previousInput.Length > 0) ? previousInput[0].variableData[variable.index] : null;
                            // Dispatch uses the exact runtime type and continues after each match,
                            // so each control gets at most one populator. A control that none of
                            // the tests accepts is left unchanged.
                            if (control1.GetType() == typeof(ListBox))
                            {
                                PopulateListBox.Populate((ListBox)control1, variable, possibleValues, selectedStringInputVariableData, ListBoxMaximumHeight);
                                continue;
                            }
                            if (control1.GetType() == typeof(TextBox))
                            {
                                PopulateTextbox.Populate((TextBox)control1, variable, possibleValues, selectedStringInputVariableData);
                                continue;
                            }
                            if (control1.GetType() == typeof(ComboBox))
                            {
                                PopulateComboBox.Populate((ComboBox)control1, variable, possibleValues, selectedStringInputVariableData);
                                continue;
                            }
                            if (DevExpressManager.CheckIfCheckedComboBoxEdit(control1))
                            {
                                DevExpressCheckedComboBoxPopulator.Populate(control1, variable, possibleValues, selectedStringInputVariableData);
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while populating ends the loop silently, so controls after
                        // the failing one keep their previous contents.
                        return;
                    }
                }

                #region Individual Control Type Populator

                private static class PopulateComboBox
                {
                    /// <summary>
                    /// populates the provided combo box with the specified values
                    /// </summary>
                    public static void Populate(ComboBox comboBox, Variable variable, ControlValue possibleValues, StringInputVariableData selectedStringInputVariableData)
                    {
                        // When no selection was parsed, an empty data object is used instead, so
                        // the code below can read its arrays without first checking the object for
                        // null.
                        StringInputVariableData allowedStringInputVariableData = (selectedStringInputVariableData == null) ? new StringInputVariableData() : selectedStringInputVariableData;
                        if (possibleValues != null)
                        {
                            bool[] selectedValue = null;
                            // For loop variables other than FinPitch, any parsed doubles are
                            // converted to ints for the Int32 case. Convert.ToInt32 rounds to the
                            // nearest integer with ties to even, so [2.0, 3.6, 4.5] becomes [2, 4,
                            // 4]. The result is written back into the parsed object, replacing its
                            // int array.
                            if (variable.loopVariableType != LoopVariableType.NotLoop && variable.loopVariableType != LoopVariableType.FinPitch)
                            {
                                if (allowedStringInputVariableData.valueArrayDouble != null)
                                {
                                    List<int> list = new List<int>();
                                    for (int i = 0; i < allowedStringInputVariableData.valueArrayDouble.Length; i++)
                                    {
                                        list.Add(Convert.ToInt32(allowedStringInputVariableData.valueArrayDouble[i]));
                                    }
                                    allowedStringInputVariableData.valueArrayInt = list.ToArray();
                                }
                            }
                            // Each branch first brings the items in line with the allowed list,
                            // then derives one flag per item from the parsed values. The flags are
                            // read by position against those items.
                            switch (variable.typeEnumerated)
                            {
                                case VariableType.Int32:
                                    Populate(comboBox, possibleValues.intValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.intValues, allowedStringInputVariableData.valueArrayInt);
                                    break;
                                case VariableType.Double:
                                    Populate(comboBox, possibleValues.doubleValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.doubleValues, allowedStringInputVariableData.valueArrayDouble);
                                    break;
                                case VariableType.String:
                                    Populate(comboBox, possibleValues.stringValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.stringValues, allowedStringInputVariableData.valueArrayString);
                                    break;
                            }
                            // A combo box shows one choice, so the first flagged item wins: for
                            // flags [false, true, true], index 1 is chosen. The index is set only
                            // when it differs, and when no flag is set the box is cleared to no
                            // selection.
                            bool unselectAll = true;
                            for (int i = 0; i < selectedValue.Length; i++)
                            {
                                if (selectedValue[i])
                                {
                                    unselectAll = false;
                                    if (comboBox.SelectedIndex != i)
                                        comboBox.SelectedIndex = i;
                                    break;
                                }
                            }
                            if (unselectAll)
                                comboBox.SelectedIndex = -1; //no item is selected
                        }
                        else
                            comboBox.Items.Clear();
                        // The item count decides the state. No items disables the box. Exactly one
                        // item is selected automatically and the box is locked, since there is
                        // nothing to choose. Two or more items leave it enabled for the user.
                        if (comboBox.Items.Count == 0)
                        {
                            comboBox.Enabled = false;
                        }
                        else if (comboBox.Items.Count == 1)
                        {
                            comboBox.SelectedItem = comboBox.Items[0];
                            comboBox.Enabled = false;
                        }
                        else
                            comboBox.Enabled = true;
                    }

                    private static void Populate<DataType>(ComboBox comboBox,
                        List<StringInputDefinition.ValueWithLogic.Value<DataType>> possibleValues)
                    {
                        // The items are replaced only when the allowed list differs in length or
                        // in any element compared with Equals, so an identical list keeps the
                        // existing items and selection. For example, current items [A, B] and new
                        // values [A, C] differ at index 1, and the box is rebuilt.
                        bool repopulate = true;
                        if (possibleValues != null && possibleValues.Count == comboBox.Items.Count)
                        {
                            repopulate = false;
                            for (int i = 0; i < comboBox.Items.Count; i++)
                            {
                                // The cast expects the items to have been added by this method, as
                                // Value objects of the same data type.
                                if (!possibleValues[i].Equals((StringInputDefinition.ValueWithLogic.Value<DataType>)comboBox.Items[i]))
                                {
                                    repopulate = true;
                                    break;
                                }
                            }
                        }
                        if (repopulate)
                        {
                            comboBox.Items.Clear();
                            comboBox.Items.AddRange(possibleValues.ToArray());
                        }
                    }
                }

                /// <summary>
                /// gets all the allowed input values of a SI based on the previous input
                /// </summary>
                private static class PossibleStringInputCalculator
                {
                    public static ControlValue Calculate(StringInputData[] previousStringInputData, Variable variable, ConfigFileData configFileData, LanguageType languageType)
                    {
                        // The result starts as a new object and is only appended to, so the caller
                        // never receives null, even when no entry passes.
                        ControlValue possibleInputs = new ControlValue();
                        List<ProductData> productData = null;
                        if (previousStringInputData != null && previousStringInputData.Length > 0)
                        {
                            // Only the variables that the entries' logic refers to are taken from
                            // the parsed input, so the expansion below combines just those values.
                            StringInputVariableData[] filteredVariableData = GetStringInputVariableDataFromLogic(variable.stringInputDefinition.valuesWithLogic, previousStringInputData[0].variableData, configFileData.variableCollection);
                            // Entries without logic contribute no variables. If no result is
                            // returned, productData stays null and nothing is expanded.
                            if (filteredVariableData != null)
                            {
                                // The filtered data is expanded onto an empty product with a slot
                                // for every variable. This gives the list of products that the
                                // logic checks below test one by one.
                                productData = StringInputToProductDataExpander.ExpandUnconditionally(
                                        new ProductData
                                        {
                                            stringInputData = new ProductData.StringInputOutputData[configFileData.variableCollection.SI.Length],
                                            loopVariableStringInputData = new ProductData.LoopVariables()
                                        }, filteredVariableData, configFileData.variableCollection);
                            }
                        }
                        // Each entry falls into one of three cases. With no logic, its values are
                        // always offered. With logic and product data, they are offered when at
                        // least one product satisfies it. With logic but no product data, the
                        // entry is skipped. For example, if entry A is unconditional and entry B
                        // has logic, an empty input offers only A's values.
                        for (int i = 0; i < variable.stringInputDefinition.valuesWithLogic.Length; i++)
                        {
                            bool addValue = false;
                            if (variable.stringInputDefinition.valuesWithLogic[i].logic == null)
                                addValue = true;
                            else if (productData != null)
                            {
                                for (int j = 0; j < productData.Count; j++)
                                {
                                    if (LogicExpressionValidator.Validate(variable.stringInputDefinition.valuesWithLogic[i].logic, productData[j]))
                                    {
                                        addValue = true;
                                        break;
                                    }
                                }
                            }
                            else
                                continue;
                            if (addValue)
                            {
                                if (possibleInputs == null)
                                    possibleInputs = new ControlValue();
                                // Only the list that matches the variable's declared type is
                                // appended; a type outside the three cases adds nothing.
                                switch (variable.typeEnumerated)
                                {
                                    case VariableType.Int32:
                                        AppendArray(possibleInputs.intValues, variable.stringInputDefinition.valuesWithLogic[i].integerValuesWithDescription, languageType);
                                        break;
                                    case VariableType.Double:
                                        AppendArray(possibleInputs.doubleValues, variable.stringInputDefinition.valuesWithLogic[i].doubleValuesWithDescription, languageType);
                                        break;
                                    case VariableType.String:
                                        AppendArray(possibleInputs.stringValues, variable.stringInputDefinition.valuesWithLogic[i].stringValuesWithDescription, languageType);
                                        break;
                                }
                            }
                        }
                        return possibleInputs;
                    }

                    /// <summary>
                    /// Returns an array indexed like variableCollection.SI. Only variables that
                    /// appear in some logic of valueWithLogic are copied from the input, and all
                    /// other slots are null. Entries that have no logic are skipped.
                    /// </summary>
                    private static StringInputVariableData[] GetStringInputVariableDataFromLogic(StringInputDefinition.ValueWithLogic[] valueWithLogic, StringInputVariableData[] originalStringInputVariableData, VariableCollection variableCollection)
                    {
                        // One flag per variable, set for every variable named anywhere in a logic
                        // tree. A variable named several times is simply flagged again.
                        bool[] includeVariable = new bool[variableCollection.SI.Length];
                        for (int i = 0; i < valueWithLogic.Length; i++)
                        {
                            if (valueWithLogic[i].logic == null)
                                continue;
                            List<Variable> variablesUsedInLogic = GetAllVariablesFromLogic(valueWithLogic[i].logic);
                            for (int j = 0; j < variablesUsedInLogic.Count; j++)
                            {
                                includeVariable[variablesUsedInLogic[j].index] = true;
                            }
                        }
                        // Example: with four variables and logic that names those at index 1 and
                        // 3, the result is [null, input[1], null, input[3]]. The input array is
                        // read at the same indexes, so it must be at least as long as
                        // variableCollection.SI.
                        StringInputVariableData[] result = new StringInputVariableData[variableCollection.SI.Length];
                        for (int i = 0; i < variableCollection.SI.Length; i++)
                        {
                            if (includeVariable[i])
                            {
                                result[i] = originalStringInputVariableData[i];
                            }
                        }
                        return result;
                    }

                    private static void AppendArray<DataType>(List<StringInputDefinition.ValueWithLogic.Value<DataType>> listToBeAppended, List<StringInputDefinition.ValueWithLogic.Value<DataType>> newList, LanguageType languageType)
                    {
                        for (int i = 0; i < newList.Count; i++)
                        {
                            // The language key is passed to Copy for each value, so the chosen
                            // language affects what is added to the list.
                            listToBeAppended.Add(newList[i].Copy(LanguageManager.GetLanguageKey(languageType)));
                        }
                        // Sorting the whole list after every append merges entries from different
                        // logic blocks into one order and puts equal values side by side, so a
                        // single pass can drop duplicates. Example: [1, 3] plus [3, 2] sorts to
                        // [1, 2, 3, 3] and ends as [1, 2, 3].
                        listToBeAppended.Sort();
                        for (int i = 1; i < listToBeAppended.Count; i++)
                        {
                            if (listToBeAppended[i].Equals(listToBeAppended[i - 1]))
                            {
                                listToBeAppended.RemoveAt(i);
                                // Stepping back re-checks the same position against its new
                                // neighbour, so runs of three or more equal values collapse to
                                // one.
                                i--;
                            }
                        }
                    }

                    private static List<Variable> GetAllVariablesFromLogic(LogicExpressionData logic)
                    {
                        // A node without sub-logic is a leaf that names one variable; otherwise
                        // the variables of all its children are gathered recursively. The list can
                        // hold repeats, which the caller's flag array absorbs, and a node with an
                        // empty child list yields no variables.
                        if (logic.subLogicData == null)
                        {
                            return new List<Variable>() { logic.variable };
                        }
                        else
                        {
                            List<Variable> variableList = new List<Variable>();
                            for (int i = 0; i < logic.subLogicData.Count; i++)
                            {
                                variableList.AddRange(GetAllVariablesFromLogic(logic.subLogicData[i]));
                            }
                            return variableList;
                        }
                    }
                }

                private static class PopulateTextbox
                {
                    /// <summary>
                    /// populates the provided text box with the specified values
                    /// </summary>
                    public static void Populate(TextBox textBox, Variable variable, ControlValue possibleValues, StringInputVariableData selectedStringInputVariableData)
                    {
                        StringInputVariableData allowedStringInputVariableData = (selectedStringInputVariableData == null) ? new StringInputVariableData() : selectedStringInputVariableData;
                        string result = "";
                        // Text is built only when both the allowed values and a parsed selection
                        // exist. In every other case the result stays empty and the box is
                        // cleared.
                        if (possibleValues != null && selectedStringInputVariableData != null)
                        {
                            // Each value is followed by a semicolon, the separator the information
                            // label tells users to type: ints [5, 10] give "5;10;". Doubles go
                            // through string concatenation, so they are formatted with the current
                            // culture.
                            switch (variable.typeEnumerated)
                            {
                                case VariableType.Int32:

                                    for (int i = 0; i < allowedStringInputVariableData.valueArrayInt.Length; i++)
                                    {
                                        result += allowedStringInputVariableData.valueArrayInt[i] + ";";
                                    }
                                    break;
                                case VariableType.Double:
                                    for (int i = 0; i < allowedStringInputVariableData.valueArrayDouble.Length; i++)
                                    {
                                        result += allowedStringInputVariableData.valueArrayDouble[i] + ";";
                                    }
                                    break;
                                case VariableType.String:
                                    for (int i = 0; i < allowedStringInputVariableData.valueArrayString.Length; i++)
                                    {
                                        result += allowedStringInputVariableData.valueArrayString[i] + ";";
                                    }
                                    break;
                            }
                        }
                        // The text is written only when it differs, so a box that already shows
                        // the same values is left untouched.
                        if (textBox.Text != result)
                            textBox.Text = result;
                    }
                }

                private static class PopulateListBox
                {
                    /// <summary>
                    /// populates the provided list box with the specified values
                    /// </summary>
                    public static void Populate(ListBox listBox, Variable variable, ControlValue possibleValues, StringInputVariableData selectedStringInputVariableData, int ListBoxMaximumHeight)
                    {
                        StringInputVariableData allowedStringInputVariableData = (selectedStringInputVariableData == null) ? new StringInputVariableData() : selectedStringInputVariableData;
                        bool[] selectedValue;
                        if (possibleValues != null)
                        {
                            selectedValue = null;
                            // As in the combo box populator, parsed doubles of a loop variable
                            // other than FinPitch are converted to ints, with ties rounded to
                            // even, and stored back into the parsed data.
                            if (variable.loopVariableType != LoopVariableType.NotLoop && variable.loopVariableType != LoopVariableType.FinPitch)
                            {
                                if (allowedStringInputVariableData.valueArrayDouble != null)
                                {
                                    List<int> list = new List<int>();
                                    for (int i = 0; i < allowedStringInputVariableData.valueArrayDouble.Length; i++)
                                    {
                                        list.Add(Convert.ToInt32(allowedStringInputVariableData.valueArrayDouble[i]));
                                    }
                                    allowedStringInputVariableData.valueArrayInt = list.ToArray();
                                }
                            }
                            switch (variable.typeEnumerated)
                            {
                                case VariableType.Int32:
                                    Populate(listBox, possibleValues.intValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.intValues, allowedStringInputVariableData.valueArrayInt);
                                    break;
                                case VariableType.Double:
                                    Populate(listBox, possibleValues.doubleValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.doubleValues, allowedStringInputVariableData.valueArrayDouble);
                                    break;
                                case VariableType.String:
                                    Populate(listBox, possibleValues.stringValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.stringValues, allowedStringInputVariableData.valueArrayString);
                                    break;
                            }
                            // Unlike a combo box, a list box keeps every flagged item. Each index
                            // is set to its flag, and only indexes whose state differs are
                            // changed.
                            for (int i = 0; i < selectedValue.Length; i++)
                            {
                                if (listBox.GetSelected(i) != selectedValue[i])
                                    listBox.SetSelected(i, selectedValue[i]);
                            }
                        }
                        else
                            listBox.Items.Clear();
                        // The list is sized to show every item plus five pixels, capped at
                        // ListBoxMaximumHeight. With ItemHeight 13, four items give 57, cut to 50
                        // if that is the maximum. No items give 5, which is raised to one empty
                        // row of 18. The cap is tested first, so a maximum below 5 also applies to
                        // an empty list.
                        int itemHeight = listBox.Items.Count * listBox.ItemHeight + 5;
                        if (ListBoxMaximumHeight < itemHeight)
                            itemHeight = ListBoxMaximumHeight;
                        else if (itemHeight == 5)
                            itemHeight = listBox.ItemHeight + 5;
                        listBox.Size = new System.Drawing.Size(listBox.Width, itemHeight);
                        // The enable rules match the combo box's. A single item is added to the
                        // selection and the list is locked.
                        if (listBox.Items.Count == 0)
                        {
                            listBox.Enabled = false;
                        }
                        else if (listBox.Items.Count == 1)
                        {
                            listBox.SelectedItems.Add(listBox.Items[0]);
                            listBox.Enabled = false;
                        }
                        else
                            listBox.Enabled = true;
                    }

                    private static void Populate<DataType>(ListBox listBox,
                        List<StringInputDefinition.ValueWithLogic.Value<DataType>> possibleValues)
                    {
                        // This uses the same change test as the combo box: the items are rebuilt
                        // only when the count or any element differs, so an unchanged list keeps
                        // its current selection.
                        bool repopulate = true;
                        if (possibleValues != null && possibleValues.Count == listBox.Items.Count)
                        {
                            repopulate = false;
                            for (int i = 0; i < listBox.Items.Count; i++)
                            {
                                if (!possibleValues[i].Equals((StringInputDefinition.ValueWithLogic.Value<DataType>)listBox.Items[i]))
                                {
                                    repopulate = true;
                                    break;
                                }
                            }
                        }
                        if (repopulate)
                        {
                            listBox.Items.Clear();
                            listBox.Items.AddRange(possibleValues.ToArray());
                        }
                    }
                }

                private static class DevExpressCheckedComboBoxPopulator
                {
                    /// <summary>
                    /// populates the provided checked combo box with the specified values
                    /// </summary>
                    public static void Populate(Control control, Variable variable, ControlValue possibleValues, StringInputVariableData selectedStringInputVariableData)
                    {
                        DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBox = (DevExpress.XtraEditors.CheckedComboBoxEdit)control;
                        StringInputVariableData allowedStringInputVariableData = (selectedStringInputVariableData == null) ? new StringInputVariableData() : selectedStringInputVariableData;
                        if (possibleValues != null)
                        {
                            bool[] selectedValue = null;
                            // As in the other populators, parsed doubles of a loop variable other
                            // than FinPitch are converted to ints and stored back into the parsed
                            // data.
                            if (variable.loopVariableType != LoopVariableType.NotLoop && variable.loopVariableType != LoopVariableType.FinPitch)
                            {
                                if (allowedStringInputVariableData.valueArrayDouble != null)
                                {
                                    List<int> list = new List<int>();
                                    for (int i = 0; i < allowedStringInputVariableData.valueArrayDouble.Length; i++)
                                    {
                                        list.Add(Convert.ToInt32(allowedStringInputVariableData.valueArrayDouble[i]));
                                    }
                                    allowedStringInputVariableData.valueArrayInt = list.ToArray();
                                }
                            }
                            switch (variable.typeEnumerated)
                            {
                                case VariableType.Int32:
                                    Populate(checkedComboBox, possibleValues.intValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.intValues, allowedStringInputVariableData.valueArrayInt);
                                    break;
                                case VariableType.Double:
                                    Populate(checkedComboBox, possibleValues.doubleValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.doubleValues, allowedStringInputVariableData.valueArrayDouble);
                                    break;
                                case VariableType.String:
                                    Populate(checkedComboBox, possibleValues.stringValues);
                                    selectedValue = SelectedIndexesCalculator(variable, possibleValues.stringValues, allowedStringInputVariableData.valueArrayString);
                                    break;
                            }
                            // Every item's check state is set from its flag, writing only those
                            // that differ, so several values can stay checked at once.
                            for (int i = 0; i < selectedValue.Length; i++)
                            {
                                CheckState newState = selectedValue[i] ? CheckState.Checked : CheckState.Unchecked;
                                if (checkedComboBox.Properties.Items[i].CheckState != newState)
                                    checkedComboBox.Properties.Items[i].CheckState = newState;
                            }

                        }
                        else
                            checkedComboBox.Properties.Items.Clear();
                        // An empty list disables the editor. A single item becomes the edit value,
                        // set only when the current value is missing or its text differs, and the
                        // editor is locked. More items leave it enabled.
                        if (checkedComboBox.Properties.Items.Count == 0)
                        {
                            checkedComboBox.Enabled = false;
                        }
                        else if (checkedComboBox.Properties.Items.Count == 1)
                        {
                            string valueToBe = checkedComboBox.Properties.Items[0].Value.ToString();
                            if (checkedComboBox.EditValue == null || checkedComboBox.EditValue.ToString() != valueToBe) checkedComboBox.SetEditValue(valueToBe);
                            checkedComboBox.Enabled = false;
                        }
                        else
                            checkedComboBox.Enabled = true;
                        // The dropdown is given one row more than the item count, so three items
                        // ask for four rows.
                        checkedComboBox.Properties.DropDownRows = checkedComboBox.Properties.Items.Count + 1;
                    }

                    private static void Populate<DataType>(DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBox,
                        List<StringInputDefinition.ValueWithLogic.Value<DataType>> possibleValues)
                    {
                        bool repopulate = true;
                        if (possibleValues != null && possibleValues.Count == checkedComboBox.Properties.Items.Count)
                        {
                            repopulate = false;
                            for (int i = 0; i < checkedComboBox.Properties.Items.Count; i++)
                            {
                                // Each item keeps its value in the Value property as an object, so
                                // the value is cast through object back to the Value type before
                                // comparing.
                                if (!possibleValues[i].Equals((StringInputDefinition.ValueWithLogic.Value<DataType>)(object)checkedComboBox.Properties.Items[i].Value))
                                {
                                    repopulate = true;
                                    break;
                                }
                            }
                        }
                        if (repopulate)
                        {
                            checkedComboBox.Properties.Items.Clear();
                            // The allowed values are added as plain objects; the comparison above
                            // reads them back from each item's Value.
                            checkedComboBox.Properties.Items.AddRange(possibleValues.Cast<object>().ToArray());
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region Language Manager
            /// <summary>
            /// Holds the language helpers. One rebuilds the control for a new language while
            /// keeping the typed string input, saving it before the rebuild clears the controls and
            /// writing it back afterwards. The other maps each LanguageType to the short key that
            /// is passed to Copy when values are collected.
            /// </summary>
            private static class LanguageManager
            {
                /// <summary>
                /// translates the entries of all the ListBoxes and Labels to the selected language
                /// </summary>
                public static void UpdateControlLanguage(SelectionInputControl selectionInputControl)
                {
                    //First store the string input
                    string currentStringInput = selectionInputControl.CustomStringInput;

                    //Rebuild controls
                    selectionInputControl.RebuildControls();

                    //Then re-enter the string input
                    selectionInputControl.CustomStringInput = currentStringInput;
                }

                /// <summary>
                /// Maps each listed language to a short code, mostly the two-letter ISO 639 one,
                /// with three letters for Konkani and Syriac. Both Chinese variants share "zh", the
                /// invariant entry maps to "iv", and any language not listed returns an empty
                /// string.
                /// </summary>
                public static string GetLanguageKey(LanguageType languageType)
                {
                    if (languageType == LanguageType.Afrikaans)
                        return "af";
                    else if (languageType == LanguageType.Albanian)
                        return "sq";
                    else if (languageType == LanguageType.Arabic)
                        return "ar";
                    else if (languageType == LanguageType.Armenian)
                        return "hy";
                    else if (languageType == LanguageType.Azeri)
                        return "az";
                    else if (languageType == LanguageType.Basque)
                        return "eu";
                    else if (languageType == LanguageType.Belarusian)
                        return "be";
                    else if (languageType == LanguageType.Bulgarian)
                        return "bg";
                    else if (languageType == LanguageType.Catalan)
                        return "ca";
                    else if (languageType == LanguageType.Chinese_Simplified)
                        return "zh";
                    else if (languageType == LanguageType.Chinese_Traditional)
                        return "zh";
                    else if (languageType == LanguageType.Croatian)
                        return "hr";
                    else if (languageType == LanguageType.Czech)
                        return "cs";
                    else if (languageType == LanguageType.Danish)
                        return "da";
                    else if (languageType == LanguageType.Divehi)
                        return "dv";
                    else if (languageType == LanguageType.Dutch)
                        return "nl";
                    else if (languageType == LanguageType.English)
                        return "en";
                    else if (languageType == LanguageType.Estonian)
                        return "et";
                    else if (languageType == LanguageType.Faroese)
                        return "fo";
                    else if (languageType == LanguageType.Finnish)
                        return "fi";
                    else if (languageType == LanguageType.French)
                        return "fr";
                    else if (languageType == LanguageType.Galician)
                        return "gl";
                    else if (languageType == LanguageType.Georgian)
                        return "ka";
                    else if (languageType == LanguageType.German)
                        return "de";
                    else if (languageType == LanguageType.Greek)
                        return "el";
                    else if (languageType == LanguageType.Gujarati)
                        return "gu";
                    else if (languageType == LanguageType.Hebrew)
                        return "he";
                    else if (languageType == LanguageType.Hindi)
                        return "hi";
                    else if (languageType == LanguageType.Hungarian)
                        return "hu";
                    else if (languageType == LanguageType.Icelandic)
                        return "is";
                    else if (languageType == LanguageType.Indonesian)
                        return "id";
                    else if (languageType == LanguageType.InvariantLanguage_InvariantCountry)
                        return "iv";
                    else if (languageType == LanguageType.Italian)
                        return "it";
                    else if (languageType == LanguageType.Japanese)
                        return "ja";
                    else if (languageType == LanguageType.Kannada)
                        return "kn";
                    else if (languageType == LanguageType.Kazakh)
                        return "kk";
                    else if (languageType == LanguageType.Kiswahili)
                        return "sw";
                    else if (languageType == LanguageType.Konkani)
                        return "kok";
                    else if (languageType == LanguageType.Korean)
                        return "ko";
                    else if (languageType == LanguageType.Kyrgyz)
                        return "ky";
                    else if (languageType == LanguageType.Latvian)
                        return "lv";
                    else if (languageType == LanguageType.Lithuanian)
                        return "lt";
                    else if (languageType == LanguageType.Macedonian)
                        return "mk";
                    else if (languageType == LanguageType.Malay)
                        return "ms";
                    else if (languageType == LanguageType.Marathi)
                        return "mr";
                    else if (languageType == LanguageType.Mongolian)
                        return "mn";
                    else if (languageType == LanguageType.Norwegian)
                        return "no";
                    else if (languageType == LanguageType.Persian)
                        return "fa";
                    else if (languageType == LanguageType.Polish)
                        return "pl";
                    else if (languageType == LanguageType.Portuguese)
                        return "pt";
                    else if (languageType == LanguageType.Punjabi)
                        return "pa";
                    else if (languageType == LanguageType.Romanian)
                        return "ro";
                    else if (languageType == LanguageType.Russian)
                        return "ru";
                    else if (languageType == LanguageType.Sanskrit)
                        return "sa";
                    else if (languageType == LanguageType.Serbian)
                        return "sr";
                    else if (languageType == LanguageType.Slovak)
                        return "sk";
                    else if (languageType == LanguageType.Slovenian)
                        return "sl";
                    else if (languageType == LanguageType.Spanish)
                        return "es";
                    else if (languageType == LanguageType.Swedish)
                        return "sv";
                    else if (languageType == LanguageType.Syriac)
                        return "syr";
                    else if (languageType == LanguageType.Tamil)
                        return "ta";
                    else if (languageType == LanguageType.Tatar)
                        return "tt";
                    else if (languageType == LanguageType.Telugu)
                        return "te";
                    else if (languageType == LanguageType.Thai)
                        return "th";
                    else if (languageType == LanguageType.Turkish)
                        return "tr";
                    else if (languageType == LanguageType.Ukrainian)
                        return "uk";
                    else if (languageType == LanguageType.Urdu)
                        return "ur";
                    else if (languageType == LanguageType.Uzbek)
                        return "uz";
                    else if (languageType == LanguageType.Vietnamese)
                        return "vi";
                    else
                        return "";
                }
            }
            #endregion
        }
    }
}
