/*
 * Builds and lays out the input form for selection variables, maps computed product data to string
 * outputs, and runs the coil and price computations inside the selection loop.
 * ControlCreator.Create makes one Panel per visible input variable, holding a label and an input
 * control chosen from the variable's definition. It then hands the panels to
 * ControlsResizerAndPositioner, which finds each panel by the shared "pnl" name prefix and relies
 * on the control sitting at child index 0 and the label at index 1. StringOutputMapper fills each
 * product's string output array from the first matching logic per output variable. SelectionLoop
 * walks row count, fin pitch and circuit or pass values, writing each value into coil and price
 * inputs before expanding the product through map logic and computing it.
 */
using System;
using Calterex.Price;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Selleno.LordeRio;
using DevExpress.XtraEditors;
using System.Linq;

namespace Calterex.Selection
{
    public static partial class Selection
    {
      
        #region Control
        public partial class SelectionInputControl : UserControl
        {
          #region ControlsResizerAndPositioner
         /// <summary>
         /// Sizes and places the label and input control inside each panel built by
         /// ControlCreator.Create; it creates nothing itself and expects those panels to exist
         /// already.
         /// </summary>
         static class ControlsResizerAndPositioner
            {
            
                /// <summary>
                /// Works out one shared label width for the side-by-side layout and, for
                /// AutomaticSameForAllControls, one alignment for every panel, then lays out each
                /// visible variable's panel. Example: ControlAndLabelWidth 300 and
                /// ControlMinimumWidth 120 leave 180 for labels. A widest label of 200 is clamped
                /// to 180 and, in the same-for-all mode, every label goes on top. A widest label of
                /// 150 keeps 150 and puts every label beside its control.
                /// </summary>
                static public void ResizeAndPosition(FlowLayoutPanel flowPanel, ConfigFileData configFileData, SelectionInputControl selectionInputControl)
                {
                    int controlWidth = selectionInputControl.ControlAndLabelWidth - selectionInputControl.ControlMinimumWidth;

                    // Guards against a minimum control width larger than the whole row, which
                    // would otherwise give a negative label width.
                    if (controlWidth < 0) controlWidth = 0;


                    int maumimumLabelWidth = GetLargestLabelWidth(configFileData, selectionInputControl);

                    LabelAlignmentType? forcedLabelAlignment = null;

                    // Only the automatic same-for-all mode is forced here; AutomaticPerControl
                    // leaves the override null so each panel decides for itself, and the fixed
                    // modes pass through unchanged.
                    if (maumimumLabelWidth > controlWidth)
                    {
                        maumimumLabelWidth = controlWidth;

                        if (selectionInputControl.LabelAlignment == LabelAlignmentType.AutomaticSameForAllControls)
                        {
                            forcedLabelAlignment = LabelAlignmentType.LabelOnTop;
                        }
                    }
                    else
                    {
                        if (selectionInputControl.LabelAlignment == LabelAlignmentType.AutomaticSameForAllControls)
                        {
                            forcedLabelAlignment = LabelAlignmentType.SideBySide;
                        }
                    }

                    // Skips invisible variables with the same test Create uses, so each panel name
                    // looked up below is one that Create added.
                    for (int n = 0; n < configFileData.variableCollection.SI.Length; n++)
                    {
                        Variable variable = configFileData.variableCollection.SI[n];
                        if (variable.stringInputDefinition.invisible)
                        {
                            continue;
                        }

                        // The panel is found by the "pnl" prefix plus the variable name, exactly
                        // as Create named it.
                        ResizeAndPositionControl((Panel)flowPanel.Controls["pnl" + variable.name], selectionInputControl, maumimumLabelWidth, forcedLabelAlignment);

                    }
                }

                /// <summary>
                /// Positions one label/control pair. A forced alignment wins. Otherwise
                /// AutomaticPerControl compares this label's own measured width with the room left
                /// after ControlMinimumWidth, and LabelOnTop or SideBySide are used as set.
                /// </summary>
                static void ResizeAndPositionControl(Panel panel, SelectionInputControl selectionInputControl, int labelWidthSideBySide, LabelAlignmentType? forcedLabelAlignment)
                {
                    // Index 1 is the label and index 0 the input control because Create fixes that
                    // order with SetChildIndex; changing one side requires changing the other.
                    Label label = ((Label)panel.Controls[1]);
                    Control control = panel.Controls[0];

                    SizeF textSize = TextRenderer.MeasureText(label.Text, label.Font);

                    LabelAlignmentType alignment = selectionInputControl.LabelAlignment;

                    if (forcedLabelAlignment != null)
                    {
                        alignment = (LabelAlignmentType)forcedLabelAlignment;
                    }
                    else if (selectionInputControl.LabelAlignment == LabelAlignmentType.AutomaticPerControl)
                    {
                        // A measured width above ControlAndLabelWidth minus ControlMinimumWidth
                        // means the label cannot sit beside a control of minimum width, so it goes
                        // on top.
                        if (textSize.Width > selectionInputControl.ControlAndLabelWidth - selectionInputControl.ControlMinimumWidth)
                        {
                            
                            alignment = SelectionInputControl.LabelAlignmentType.LabelOnTop;
                        }
                        else
                        {
                            alignment = SelectionInputControl.LabelAlignmentType.SideBySide;
                        }
                    }
                    if (alignment == SelectionInputControl.LabelAlignmentType.SideBySide)
                    {
                        // Label height is the number of wrapped lines the text needs at this width
                        // times one line height; see CalculateHeightLabel.
                        label.Size = new Size(labelWidthSideBySide, CalculateHeightLabel(textSize.Width, textSize.Height, labelWidthSideBySide));
                        // The control takes what the label leaves of the row, but never less than
                        // ControlMinimumWidth.
                        int controlWidth = selectionInputControl.ControlAndLabelWidth - labelWidthSideBySide;
                        if (controlWidth < selectionInputControl.ControlMinimumWidth) controlWidth = selectionInputControl.ControlMinimumWidth;
                        control.Size = new Size(controlWidth, control.Height);
                        // Whichever of the two is shorter is moved down by half the height
                        // difference. Example: a label of 15 and a control of 21 puts the label at
                        // y 3.
                        if (label.Height > control.Height)
                        {//make sure elements are alligned in the middle
                            label.Location = new Point(0, 0);
                        }
                        else
                        {
                            label.Location = new Point(0, (control.Height - label.Height) / 2);
                        }

                        // A ListBox always stays at the top, even beside a taller wrapped label,
                        // while other controls are centred against it. The x position right-aligns
                        // the control with ControlAndLabelWidth.
                        if (control.Height > label.Height || control.GetType() == typeof(ListBox))
                        {
                            control.Location = new Point(selectionInputControl.ControlAndLabelWidth - controlWidth, 0);
                        }
                        else
                        {
                            control.Location = new Point(selectionInputControl.ControlAndLabelWidth - controlWidth, (label.Height - control.Height) / 2);
                        }

                    }
                    else
                    {
                        // With the label on top, the label spans the full row width and wraps at
                        // that width. The control below it also takes the full width and sits 2
                        // pixels under the label.
                        label.Size = new Size(selectionInputControl.ControlAndLabelWidth, CalculateHeightLabel(textSize.Width, textSize.Height, selectionInputControl.ControlAndLabelWidth));
                        label.Location = new Point(0, 0);

                        control.Size = new Size(selectionInputControl.ControlAndLabelWidth, control.Height);
                        control.Location = new Point(0, label.Location.Y + label.Height + 2);
                    }



                }

                /// <summary>
                /// Estimates the wrapped label height: lines = ceiling(total text width / available
                /// width), height = lines times line height, rounded up. Example: text 250 wide,
                /// line height 15 and width 100 give ceiling(2.5) = 3 lines, so 45. A zero width
                /// returns 0 instead of dividing by zero.
                /// </summary>
                static int CalculateHeightLabel(float textTotalWidth, float textLineHeight, int maximumLabelWidth)
                {
                    if (maximumLabelWidth == 0) return 0;
                    return Convert.ToInt32(Math.Ceiling(Math.Ceiling(Convert.ToDouble(textTotalWidth) / maximumLabelWidth) * textLineHeight));
                }

                /// <summary>
                /// Returns the widest measured description among visible variables, measured with
                /// FontLabel and the same description text Create puts on the labels, so the shared
                /// side-by-side width fits the longest label; 0 when no variable is visible.
                /// </summary>
                static int GetLargestLabelWidth(ConfigFileData configFileData, SelectionInputControl selectionInputControl)
                {
                    int returnValue = 0;

                    for (int n = 0; n < configFileData.variableCollection.SI.Length; n++)
                    {
                        Variable variable = configFileData.variableCollection.SI[n];
                        if (variable.stringInputDefinition.invisible)
                        {
                            continue;
                        }


                        SizeF size = TextRenderer.MeasureText(SelectionInputControl.ControlCreator.GetVariableDescription(variable, selectionInputControl.Language), selectionInputControl.FontLabel);
                        if (size.Width > returnValue) returnValue = Convert.ToInt32(size.Width);
                    }
                    return returnValue;
                }




            }
            #endregion
            #region ControlValue
            /// <summary>
            /// Groups values by element type into separate lists for int, double and string.
            /// </summary>
            class ControlValue
            {
                public List<StringInputDefinition.ValueWithLogic.Value<int>> intValues = new List<StringInputDefinition.ValueWithLogic.Value<int>>();
                public List<StringInputDefinition.ValueWithLogic.Value<double>> doubleValues = new List<StringInputDefinition.ValueWithLogic.Value<double>>();
                public List<StringInputDefinition.ValueWithLogic.Value<string>> stringValues = new List<StringInputDefinition.ValueWithLogic.Value<string>>();

            }
            #endregion
            #region ControlCreator

            /// <summary>
            /// Builds one labelled input per visible variable and wires each input's change
            /// notification to ValueChangedTriggerEvent on the owning SelectionInputControl.
            /// </summary>
            static class ControlCreator
            {

                /// <summary>
                /// The four input kinds, which Create maps to a TextBox, a ComboBox, a ListBox or a
                /// CheckedComboBoxEdit.
                /// </summary>
                enum TypeOfControl { TextBox, SingleSelectList, MultiSelectList, MultiSelectList_DevExpress };

                /// <summary>
                /// Chooses the input kind in priority order. Any int or double range on any value
                /// definition gives a text box. Otherwise a single-select variable gets a
                /// drop-down. Otherwise a multi-select variable uses the DevExpress checked combo
                /// when it is enabled and available, else a plain ListBox.
                /// </summary>
                static SelectionInputControl.ControlCreator.TypeOfControl TypeOfControlCalculator(Variable variable, SelectionInputControl selectionInputControl)
                {
                    bool hasRanges = false;
                    for (int n = 0; n < variable.stringInputDefinition.valuesWithLogic.Length; n++)
                    {
                        if (variable.stringInputDefinition.valuesWithLogic[n].doubleRanges != null || variable.stringInputDefinition.valuesWithLogic[n].intRanges != null)
                        {
                            hasRanges = true;
                            break;
                        }

                    }

                    if (hasRanges) return TypeOfControl.TextBox;

                    if (variable.stringInputDefinition.singleSelectVariable) return TypeOfControl.SingleSelectList;

                    if (selectionInputControl.DevExpressEnabled && DevExpressManager.DevExpressAvailable) return TypeOfControl.MultiSelectList_DevExpress;

                    return TypeOfControl.MultiSelectList;


                }

                /// <summary>
                /// Looks up the description in the requested language, falls back to English when a
                /// different language was asked for, and finally falls back to the variable name,
                /// so a label always gets text. Example: asking for French when only an English
                /// entry exists returns the English text.
                /// </summary>
                public static string GetVariableDescription(Variable variable, LanguageType language)
                {
                    string languageKey = LanguageManager.GetLanguageKey(language);

                    if (variable.stringInputDefinition.description.ContainsKey(languageKey))
                    {
                        return variable.stringInputDefinition.description[languageKey];
                    }
                    else if (language != SelectionInputControl.LanguageType.English && variable.stringInputDefinition.description.ContainsKey(LanguageManager.GetLanguageKey(SelectionInputControl.LanguageType.English)))
                    {
                        return variable.stringInputDefinition.description[LanguageManager.GetLanguageKey(SelectionInputControl.LanguageType.English)];
                    }
                    else
                    {
                        return variable.name;
                    }

                }

                /// <summary>
                /// Returns without adding anything when there is no config data. Layout is
                /// suspended while panels are added and resumed in the finally block, so it is
                /// resumed even when creation or positioning throws.
                /// </summary>
                public static void Create(FlowLayoutPanel flowPanel, ConfigFileData configFileData, SelectionInputControl selectionInputControl)
                {
                    if (configFileData == null)
                    {
                        return;
                    }

                    try
                    {
                        flowPanel.SuspendLayout();
                        for (int n = 0; n < configFileData.variableCollection.SI.Length; n++)
                        {
                            Variable variable = configFileData.variableCollection.SI[n];

                            if (variable.stringInputDefinition.invisible)
                            {
                                continue;
                            }

                            // The panel name "pnl" plus the variable name is the key
                            // ControlsResizerAndPositioner uses to find this panel again.
                            Panel panel = new Panel();

                            panel.Name = "pnl" + variable.name;
                            panel.AutoSize = true;
                            // TabIndex takes the variable's position in the full SI array,
                            // invisible ones included, so tab order follows config order even
                            // where there are gaps.
                            panel.TabIndex = n;
                            panel.Margin = new Padding(0);
                            panel.Padding = new Padding(0);


                            Label label = new Label();
                            label.Font = selectionInputControl.FontLabel;
                            label.Name = "lbl" + variable.name;
                            // AutoSize is off because ControlsResizerAndPositioner sets the
                            // label's size explicitly.
                            label.AutoSize = false;
                            label.Text = (GetVariableDescription(variable, selectionInputControl.Language));

                            panel.Controls.Add(label);

                            Control control = null;
                            switch (TypeOfControlCalculator(variable, selectionInputControl))
                            {
                                case TypeOfControl.TextBox:
                                    control = CreateTextBox(selectionInputControl);
                                    break;
                                case TypeOfControl.SingleSelectList:
                                    control = CreateDropDownList(selectionInputControl);
                                    break;
                                case TypeOfControl.MultiSelectList:
                                    control = CreateListBox(selectionInputControl);
                                    break;
                                case TypeOfControl.MultiSelectList_DevExpress:
                                    control = CreateDevexControl(selectionInputControl);
                                    break;
                            }

                            // The control carries the bare variable name, while its panel and
                            // label use the "pnl" and "lbl" prefixes.
                            control.Name = variable.name;
                            control.Font = selectionInputControl.FontControl;
                            // TabIndex 0 makes the input the first tab stop within its panel.
                            control.TabIndex = 0;

                            panel.Controls.Add(control);

                            // Fixes the order the positioner depends on: input control at index 0
                            // and label at index 1, whatever order they were added in.
                            panel.Controls.SetChildIndex(control, 0);
                            panel.Controls.SetChildIndex(label, 1);


                            flowPanel.Controls.Add(panel);

                        }

                        // Positioning runs once after all panels exist, because the shared label
                        // width depends on every visible label.
                        ControlsResizerAndPositioner.ResizeAndPosition(flowPanel, configFileData, selectionInputControl);
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        flowPanel.ResumeLayout();
                    }
                }

                /// <summary>
                /// The text box reports a change on Leave, so the value-changed trigger fires once
                /// when focus moves away rather than on each keystroke.
                /// </summary>
                static TextBox CreateTextBox(SelectionInputControl selectionInputControl)
                {
                    TextBox textBox = new TextBox();
                    textBox.Leave += new EventHandler(selectionInputControl.ValueChangedTriggerEvent);
                    return textBox;
                }
                static ComboBox CreateDropDownList(SelectionInputControl selectionInputControl)
                {
                    ComboBox comboBox = new ComboBox();
                    // DropDownList style limits the combo to its items, with no free typing.
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    comboBox.SelectedIndexChanged += new EventHandler(selectionInputControl.ValueChangedTriggerEvent);
                    return comboBox;

                }

                static ListBox CreateListBox(SelectionInputControl selectionInputControl)
                {
                    ListBox listBox = new ListBox();
                    listBox.FormattingEnabled = true;
                    // MultiSimple lets each click toggle an item without modifier keys. The list
                    // starts one font line high.
                    listBox.SelectionMode = SelectionMode.MultiSimple;
                    listBox.SelectedValueChanged += new EventHandler(selectionInputControl.ValueChangedTriggerEvent);
                    listBox.Height = listBox.Font.Height;
                    return listBox;
                }

                /// <summary>
                /// Configures a DevExpress checked combo as a multi-select drop-down: fixed popup
                /// size, no editor buttons, close button or shadow, ten visible rows, the control
                /// font in the drop-down, and a localized caption for the select-all item.
                /// </summary>
                static Control CreateDevexControl(SelectionInputControl selectionInputControl)
                {
                    
                            CheckedComboBoxEdit comboBoxEdit = new CheckedComboBoxEdit();
                            comboBoxEdit.Properties.PopupResizeMode = DevExpress.XtraEditors.Controls.ResizeMode.FrameResize;
                            comboBoxEdit.Properties.PopupSizeable = false;

                          comboBoxEdit.Properties.AppearanceDropDown.Font = selectionInputControl.FontControl;

                           comboBoxEdit.Properties.ShowButtons = false;
                            comboBoxEdit.Properties.ShowPopupCloseButton = false;
                            comboBoxEdit.Properties.ShowPopupShadow = false;

                            comboBoxEdit.Properties.DropDownRows = 10;


                            // The select-all caption comes from the message table in the control's
                            // selected language, mapped through its language key.
                            comboBoxEdit.Properties.SelectAllItemCaption = Selection.Language.GetMessage(
                                Selection.Language.Message.SelectAll,
                                Selection.Language.GetDefaultLanguageID(SelectionInputControl.LanguageManager.GetLanguageKey(selectionInputControl.Language)));


                    // EditValueChanged raises the same trigger used by the other input kinds.
                    comboBoxEdit.EditValueChanged +=new EventHandler(selectionInputControl.ValueChangedTriggerEvent);
                    return comboBoxEdit;

                }

                
         

            }
            #endregion
            #region DevExpressManager
            /// <summary>
            /// Decides once whether DevExpress controls can be created, and provides a type test
            /// that only touches the DevExpress type when they can.
            /// </summary>
            static class DevExpressManager
            {
                 static public bool DevExpressAvailable { get; private set; }

                 /// <summary>
                 /// The static constructor runs once before the class is first used, so the probe
                 /// result is kept for all later checks.
                 /// </summary>
                 static DevExpressManager()
                 {

                     DevExpressAvailable = TryCreatingDevExpressControl();
                 }

                 /// <summary>
                 /// Creating a throwaway CheckedComboBoxEdit is the probe; any exception while
                 /// constructing it makes DevExpress count as unavailable.
                 /// </summary>
                 static bool TryCreatingDevExpressControl()
                 {
                     try
                     {
                         CheckedComboBoxEdit comboBoxEdit = new CheckedComboBoxEdit();

                         
                         return true;
                     }
                     catch
                     {
                         return false;
                     }


                 }
              
                 /// <summary>
                 /// Returns false without a type test when DevExpress is unavailable; the test
                 /// itself sits in a separate method, so it is only reached once availability is
                 /// confirmed.
                 /// </summary>
                 public static bool CheckIfCheckedComboBoxEdit(Control control)
                 {
                     if (DevExpressAvailable)
                     {
                         return CheckIfCheckedComboBoxEditCasting(control);
                     }
                     return false;
                 }

                 static bool CheckIfCheckedComboBoxEditCasting(Control control)
                 {
                     return control is CheckedComboBoxEdit;

                 }

              
            }
            #endregion
            #region Events
            /// <summary>
            /// Parameterless callback type for value-change notifications; it passes no values with
            /// the call.
            /// </summary>
            public delegate void ControlValueChanged();
            #endregion
            #region Event Handlers
            /// <summary>
            /// Marked Serializable. Each value is turned into a description key by
            /// LanguageManager.GetLanguageKey, and English is the fallback key in
            /// GetVariableDescription.
            /// </summary>
            [Serializable]
            public enum LanguageType
            {
                Afrikaans, Albanian, Arabic, Armenian, Azeri, Basque, Belarusian, Bulgarian, Catalan, Chinese_Simplified, Chinese_Traditional,
                Croatian, Czech, Danish, Divehi, Dutch, English, Estonian, Faroese, Finnish, French, Galician, Georgian, German, Greek, Gujarati, Hebrew,
                Hindi, Hungarian, Icelandic, Indonesian, InvariantLanguage_InvariantCountry, Italian, Japanese, Kannada, Kazakh, Kiswahili, Konkani, Korean, Kyrgyz, Latvian, Lithuanian,
                Macedonian, Malay, Marathi, Mongolian, Norwegian, Persian, Polish, Portuguese, Punjabi, Romanian, Russian, Sanskrit, Serbian, Slovak, Slovenian, Spanish, Swedish, Syriac,
                Tamil, Tatar, Telugu, Thai, Turkish, Ukrainian, Urdu, Uzbek, Vietnamese
            };

            /// <summary>
            /// AutomaticSameForAllControls picks one alignment for all panels from the widest
            /// label, AutomaticPerControl decides per label, and LabelOnTop and SideBySide are
            /// applied as given.
            /// </summary>
            [Serializable]
            public enum LabelAlignmentType { AutomaticSameForAllControls, AutomaticPerControl, LabelOnTop, SideBySide };

          

            #endregion

        }

        #endregion
        #region Mapper

        /// <summary>
        /// Computes the string output variables of every product, storing one entry per output
        /// variable in stringOutputData.
        /// </summary>
        static class StringOutputMapper
        {
            /// <summary>
            /// Each product gets a fresh array sized to the SO count, replacing any earlier
            /// outputs. For each output variable the logic entries are tried in order, and only the
            /// first one that validates against the product is applied; if none validates, that
            /// slot stays null. Any exception is rethrown with a localized message in the first
            /// product's language, with the original message appended.
            /// </summary>
            public static void Map(List<ProductData> AllCoils, VariableCollection variableCollection)
            {
                try
                {
                    for (int n = 0; n < AllCoils.Count; n++)
                    {
                        AllCoils[n].stringOutputData = new ProductData.StringInputOutputData[variableCollection.SO.Length];
                        for (int i = 0; i < variableCollection.SO.Length; i++)
                        {
                            StringOutputDefinition.LogicWithValues[] logicsWithValues = variableCollection.SO[i].stringOutputDefinition.logicWithValues;
                            for (int j = 0; j < logicsWithValues.Length; j++)
                            {

                                if (LogicExpressionValidator.Validate(logicsWithValues[j].logic, AllCoils[n]))
                                {

                                    AddCustomOutput(AllCoils[n], variableCollection.SO[i], logicsWithValues[j]);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrGeneratingOutput, AllCoils[0].coilInput.LanguageID) + Environment.NewLine + ex.Message);
                }
            }

            /// <summary>
            /// Builds one output value. Double variables take the first value element's evaluated
            /// result, converted with invariant culture. String variables evaluate every element,
            /// round and format numeric results, keep other results as text, and substitute them
            /// into valueSchema. The entry is stored at variable.index, which must lie within the
            /// SO-sized array.
            /// </summary>
            static void AddCustomOutput(ProductData productData, Variable variable, StringOutputDefinition.LogicWithValues logicWithValues)
            {
                ProductData.StringInputOutputData stringInputOutputData = new ProductData.StringInputOutputData();
                if (variable.typeEnumerated == VariableType.Double)
                {
                    stringInputOutputData.doubleValue = Convert.ToDouble(ValueExpressionEvaluator.Evaluate(logicWithValues.valueElements[0].valueExpression, productData), CultureInfo.InvariantCulture);
                }
                else if (variable.type == typeof(string))
                {
                    string outputValueString = logicWithValues.valueSchema;
                    List<string> outputElements = new List<string>();
                    for (int i = 0; i < logicWithValues.valueElements.Count; i++)
                    {
                        double outputValueDouble = 0;
                        object tempObject = ValueExpressionEvaluator.Evaluate(logicWithValues.valueElements[i].valueExpression, productData);
                        // A result counts as numeric only if its text parses with invariant
                        // culture and NumberStyles.Number; then rounding and stringFormatter
                        // apply, otherwise the text is used as is. Example: 2.341 with RoundUp and
                        // 2 decimals becomes 2.35 before formatting.
                        if (double.TryParse(tempObject.ToString(), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out outputValueDouble))
                        {
                            switch (logicWithValues.valueElements[i].rounding)
                            {
                                case RoundingType.NoRounding:
                                    break;
                                case RoundingType.Round:
                                    outputValueDouble = Math.Round(outputValueDouble, logicWithValues.valueElements[i].decimals);
                                    break;
                                case RoundingType.RoundUp:
                                    outputValueDouble = RoundUp(outputValueDouble, logicWithValues.valueElements[i].decimals);
                                    break;
                                case RoundingType.RoundDown:
                                    outputValueDouble = RoundDown(outputValueDouble, logicWithValues.valueElements[i].decimals);
                                    break;
                                default:
                                    // An unrecognized rounding value aborts the mapping and comes
                                    // out through Map's catch.
                                    throw new Exception("RoundingType Unknown");
                            }
                            outputElements.Add(outputValueDouble.ToString(logicWithValues.valueElements[i].stringFormatter, CultureInfo.InvariantCulture));

                        }
                        else //string
                        {
                            outputElements.Add(tempObject.ToString());
                        }

                    }

                    // Placeholders are numbered from 1 and padded to two digits below 10, so
                    // element 1 replaces "§01" and element 10 replaces "§10". Example: schema "§01
                    // x §02" with elements "40" and "2.5" gives "40 x 2.5". Placeholders without a
                    // matching element stay as written.
                    for (int i = 1; i <= outputElements.Count; i++)
                    {
                        string zeroOrNothing;
                        if (i < 10) zeroOrNothing = "0";
                        else zeroOrNothing = "";

                        outputValueString = outputValueString.Replace("§" + zeroOrNothing + i.ToString(), outputElements[i - 1]);
                    }
                    stringInputOutputData.stringValue = outputValueString;

                }

                productData.stringOutputData[variable.index] = stringInputOutputData;

            }

            /// <summary>
            /// Rounds toward positive infinity at the given number of decimals by scaling, taking
            /// the ceiling and scaling back. Example: 2.341 with 2 places gives ceiling(234.1) =
            /// 235, so 2.35; -2.349 gives -2.34.
            /// </summary>
            public static double RoundUp(double input, int places)
            {
                double multiplier = Math.Pow(10, Convert.ToDouble(places));
                return Math.Ceiling(input * multiplier) / multiplier;

            }

            /// <summary>
            /// Rounds toward negative infinity the same way. Example: 2.349 with 2 places gives
            /// floor(234.9) = 234, so 2.34; -2.341 gives -2.35.
            /// </summary>
            public static double RoundDown(double input, int places)
            {
                double multiplier = Math.Pow(10, Convert.ToDouble(places));
                return Math.Floor(input * multiplier) / multiplier;
            }




        }
        #endregion
        /// <summary>
        /// Exception that carries a message ID and optional placeholder values instead of fixed
        /// text; the text is resolved each time Message is read.
        /// </summary>
        class CalterexException : Exception
        {
            public int ErrorNumber { get; private set; }
            public override string Message
            {
                get
                {
                    // The message is fetched with language ID 0, then "%1", "%2" and so on are
                    // replaced by MessageValues in order. Example: "%1 to %2" with values "A" and
                    // "B" reads "A to B".
                    string userMessage = Language.GetMessage(MessageValue, 0);

                    if (MessageValues != null)
                    {
                        for (int i = 0; i < MessageValues.Count; i++)
                        {
                            userMessage = userMessage.Replace("%" + (i + 1).ToString(), MessageValues[i].ToString());
                        }
                    }

                    return userMessage;

                }
            }

            public Language.Message MessageValue { get; private set; }
            public List<string> MessageValues { get; set; }

            /// <summary>
            /// Leaves MessageValue at its default and ErrorNumber at 0.
            /// </summary>
            public CalterexException()
                : base()
            {
            }

            public CalterexException(Language.Message message, int ErrorNumber)
                : base()
            {
                this.MessageValue = message;
                this.ErrorNumber=ErrorNumber;
            }

            /// <summary>
            /// Chains to the two-argument constructor for the message and error number, then adds
            /// the placeholder values.
            /// </summary>
            public CalterexException(Language.Message message, List<string> messageValues, int ErrorNumber)
                : this(message, ErrorNumber)
            {
                this.MessageValues = messageValues;
            }

            protected CalterexException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }

        }



        static partial class SelectionLoop
        {

            /// <summary>
            /// Fills each price input still at zero (or, for the set count, at most 1) from the
            /// coil input or the computed coil output, then computes the price into priceOutput and
            /// counts the call. Values already set on priceInput are kept. It reads coilOutput, so
            /// coilOutput has to be filled by ComputeCoil first.
            /// </summary>
            static void ComputePrice(ProductData product, SelectionLoopData selectionInfo)
            {


                // The manifold diameter used for pricing is the larger of the inlet and outlet
                // diameters; for example, 28 and 35 give 35.
                if (product.priceInput.ManifoldDiameter == 0) product.priceInput.ManifoldDiameter = Math.Max(product.coilOutput.ManifoldDiameterInlet, product.coilOutput.ManifoldDiameterOutlet);
                if (product.priceInput.Length == 0) product.priceInput.Length = product.coilInput.Length;
                if (product.priceInput.TubeThickness == 0) product.priceInput.TubeThickness = product.coilOutput.TubeThickness;
                if (product.priceInput.ManifoldMaterialID == 0) product.priceInput.ManifoldMaterialID = product.coilInput.ManifoldMaterialID;
                if (product.priceInput.TubeMaterialID == 0) product.priceInput.TubeMaterialID = product.coilInput.TubeMaterialID;
                // Only a coil with more than one manifold set overrides a price set count of 0 or
                // 1, and it sets the distributor set count to the same number.
                if (product.priceInput.ManifoldSetCount <= 1 && product.coilInput.ManifoldSetCount > 1) product.priceInput.ManifoldSetCount = product.priceInput.DistributorSetCount = product.coilInput.ManifoldSetCount;
                if (product.priceInput.CoilType == 0) product.priceInput.CoilType = product.coilInput.CoilType;
                // With ModePassOrCircuit 1 the circuit count is derived from passes as tubes times
                // rows divided by passes, floored; for example, 40 tubes, 2 rows and 4 passes give
                // 20. Otherwise the coil's circuit count is floored.
                if (product.priceInput.CircuitCount == 0) product.priceInput.CircuitCount = product.coilInput.ModePassOrCircuit == 1 ? Math.Floor(product.coilInput.TubeCount * product.coilInput.RowCount / product.coilInput.PassCount) : Math.Floor(product.coilInput.CircuitCount);
                if (product.priceOutput == null) product.priceOutput = new PriceOutput();

                Price.Price.Compute(product.priceInput, product.priceOutput);
                selectionInfo.PriceComputeCount++;
                // Price errors are collected in MostPriceErrors, while the compute count grows on
                // every call, error or not.
                if (product.priceOutput.ErrorNumber > 0) selectionInfo.MostPriceErrors.Add(product.priceOutput.ErrorDescription);


            }

            /// <summary>
            /// Computes the coil for the selection's coil type. A product without a type takes the
            /// selection's type permanently, and a matching type is computed as is. A different
            /// type is either computed with the selection's type swapped in temporarily when
            /// ForceCoilType is set, or marked with error 1 without computing. Each compute raises
            /// CoilComputeCount and records any error description.
            /// </summary>
            static void ComputeCoil(ProductData product, SelectionLoopData selectionInfo, CoilNEW coil)
            {
                if (selectionInfo.CoilType == 0)
                {
                    // A selection coil type of 0 throws instead of marking the product.
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedCoilTypeNotAssigned, selectionInfo.LanguageID));
                }

                // Ensures an output object exists, so the mismatch branch below can set an error
                // on it without computing.
                if (product.coilOutput == null) product.coilOutput = new CoilOutputNEW();

                if (product.coilInput.CoilType == 0)
                {
                    product.coilInput.CoilType = selectionInfo.CoilType;
                    product.coilOutput = coil.Compute(product.coilInput);
                    selectionInfo.CoilComputeCount++;

                    if (product.coilOutput.ErrorNumber > 0) selectionInfo.MostCoilErrors.Add(product.coilOutput.ErrorDescription);
                }
                else if (product.coilInput.CoilType == selectionInfo.CoilType)
                {
                    product.coilOutput = coil.Compute(product.coilInput);
                    selectionInfo.CoilComputeCount++;

                    if (product.coilOutput.ErrorNumber > 0) selectionInfo.MostCoilErrors.Add(product.coilOutput.ErrorDescription);
                }

                else if (product.coilInput.CoilType != selectionInfo.CoilType)
                {
                    if (selectionInfo.ForceCoilType)
                    {

                        // The product's own coil type is restored after the forced compute, so
                        // only the output reflects the selection's type.
                        int oldCoilType = product.coilInput.CoilType;
                        product.coilInput.CoilType = selectionInfo.CoilType;
                        product.coilOutput = coil.Compute(product.coilInput);
                        selectionInfo.CoilComputeCount++;
                        product.coilInput.CoilType = oldCoilType;

                        if (product.coilOutput.ErrorNumber > 0) selectionInfo.MostCoilErrors.Add(product.coilOutput.ErrorDescription);
                    }
                    else
                    {
                        product.coilOutput.ErrorNumber = 1;
                        product.coilOutput.ErrorDescription = "Wrong CoilType";
                    }

                }
                else
                {
                    throw new Exception(Language.GetMessage(Language.Message.UnexpectedCoilTypeNotHandled, selectionInfo.LanguageID));

                }


            }




            /// <summary>
            /// Expands one product through nested loops: each row count value, then each fin pitch
            /// value, then each circuit or pass count value. At each level the loop value is
            /// written into the product, and that phase's map logic turns it into a list of
            /// products for the next level; the final products are computed one by one. Returns
            /// copies of the accepted results, or null if none were found.
            /// </summary>
            static List<ProductData> SelectSingleProduct(ProductData product, SelectionData selectionData, CoilNEW coil, ProgressInfo progressInfo, int currentProductIndex)
            {

                List<ProductData> currentProductResultList = null;

                OptimizationVariables optimizationVariables = new OptimizationVariables();
                int rowCount;
                int rowCountLoopIndex;
                int finPitchLoopIndex;


                int finPitchLoopCount;


                rowCount = product.loopVariableData.rowCount.Count;
                for (rowCountLoopIndex = 0; rowCountLoopIndex < rowCount; rowCountLoopIndex++)
                {
                    // The optimization manager can stop the row-count loop before the next value
                    // is tried.
                    if (OptimizationManager.CheckForRowCountLoopAndReset(optimizationVariables, product))
                    {
                        break;
                    }

                    SetProductLoopVariable(product, LoopVariableType.RowCount, rowCountLoopIndex);
                    // The last argument is true only when there is more than one row count value
                    // to loop over; fin pitch and circuit or pass count follow the same pattern.
                    List<ProductData> rowCountLoopProductList = MapLogicParser.Parse(selectionData.configFileData.mapLogicPhase3RowCount, product, rowCount > 1);

                    for (int rowCountResultListIndex = 0; rowCountResultListIndex < rowCountLoopProductList.Count; rowCountResultListIndex++)
                    {
                        finPitchLoopCount = rowCountLoopProductList[rowCountResultListIndex].loopVariableData.finPitch.Count;
                        for (finPitchLoopIndex = 0; finPitchLoopIndex < finPitchLoopCount; finPitchLoopIndex++)
                        {
                            SetProductLoopVariable(rowCountLoopProductList[rowCountResultListIndex], LoopVariableType.FinPitch, finPitchLoopIndex);
                            // Progress is reported once per fin pitch value, with the current
                            // product, row and fin pitch indices.
                            TriggerProgressInformation(progressInfo, ProgressStatus.Running, selectionData.allProducts, currentProductIndex, rowCountLoopIndex, finPitchLoopIndex);
                            List<ProductData> finPitchLoopProductList = MapLogicParser.Parse(selectionData.configFileData.mapLogicPhase4FinPitch, rowCountLoopProductList[rowCountResultListIndex], finPitchLoopCount > 1);


                            for (int finPitchIteration = 0; finPitchIteration < finPitchLoopProductList.Count; finPitchIteration++)
                            {
                                // With ModeHeight 1 the tube count is recalculated from the
                                // geometry and the HR value before the circuit or pass list is
                                // built.
                                if (finPitchLoopProductList[finPitchIteration].coilInput.ModeHeight == 1)
                                    finPitchLoopProductList[finPitchIteration].coilInput.TubeCount = coil.GetNumberOfTubes(finPitchLoopProductList[finPitchIteration].coilInput.GeometryID, finPitchLoopProductList[finPitchIteration].coilInput.HR, "<FIN_HEIGHT_LICENSE_KEY>");

                                // Runs before the loop count below reads loopVariableData; the
                                // decimal pass mode flag comes from the selection settings.
                                GetCircuitOrPassList(finPitchLoopProductList[finPitchIteration], selectionData.selectionLoopData.SelectCoilWithDecimalPassMode);



                                // The break flag is cleared for each fin pitch product, so a break
                                // only ends the circuit or pass loop of the current product.
                                optimizationVariables.breakCircuitPassLoop = false;
                                // ModePassOrCircuit 0 loops over circuit counts and any other
                                // value over pass counts; SetProductLoopVariable applies the same
                                // split when given CircuitCount.
                                int circuitCountOrPassCountLoopCount = finPitchLoopProductList[finPitchIteration].coilInput.ModePassOrCircuit == 0 ? finPitchLoopProductList[finPitchIteration].loopVariableData.circuitCount.Count : finPitchLoopProductList[finPitchIteration].loopVariableData.passCount.Count;
                                for (int circuitOrPassCountLoopIndex = 0; circuitOrPassCountLoopIndex < circuitCountOrPassCountLoopCount; circuitOrPassCountLoopIndex++)
                                {
                                    if (optimizationVariables.breakCircuitPassLoop)
                                    {
                                        break;
                                    }

                                    SetProductLoopVariable(finPitchLoopProductList[finPitchIteration], LoopVariableType.CircuitCount, circuitOrPassCountLoopIndex);
                                    List<ProductData> circuitCountOrPassCountLoopProductList = MapLogicParser.Parse(selectionData.configFileData.mapLogicPhase5CircuitOrPassCount, finPitchLoopProductList[finPitchIteration], circuitCountOrPassCountLoopCount > 1);


                                    for (int circuitCountOrPassCountIterations = 0; circuitCountOrPassCountIterations < circuitCountOrPassCountLoopProductList.Count; circuitCountOrPassCountIterations++)
                                    {

                                        ProductData computedProduct = ComputeSingleProduct(circuitCountOrPassCountLoopProductList[circuitCountOrPassCountIterations], optimizationVariables, selectionData.selectionLoopData, coil);
                                        if (computedProduct != null)
                                        {
                                            if (currentProductResultList == null) currentProductResultList = new List<ProductData>();

                                            // A non-empty warning string is kept only if it
                                            // contains one of the substrings "5", "6", "7", "9" or
                                            // "11"; any other warning skips the product, and an
                                            // empty string always passes.
                                            if (computedProduct.coilOutput.WarningNumber != "" && !computedProduct.coilOutput.WarningNumber.Contains("5") && !computedProduct.coilOutput.WarningNumber.Contains("6") && !computedProduct.coilOutput.WarningNumber.Contains("7") && !computedProduct.coilOutput.WarningNumber.Contains("9") && !computedProduct.coilOutput.WarningNumber.Contains("11"))
                                            {
                                                //error
                                                continue;
                                            }


                                            currentProductResultList.Add(computedProduct.Copy()); //to force copy because we work with refrences
                                            // Counts only products that passed the warning filter.
                                            selectionData.selectionLoopData.NumberOfProductsFound++;

                                        }


                                    }
                                }
                            }

                        }
                    }
                }
                return currentProductResultList;
            }



            /// <summary>
            /// Writes the loop value at index into coilInput and mirrors it into priceInput where a
            /// price field exists: circuit count, fin pitch as FinDistance, and row count. A pass
            /// count is written to coilInput only. The index must lie within the chosen list.
            /// </summary>
            static void SetProductLoopVariable(ProductData product, LoopVariableType loopVariableType, int index)
            {
                if (loopVariableType == LoopVariableType.PassCount || loopVariableType == LoopVariableType.CircuitCount)
                {
                    if (product.coilInput.ModePassOrCircuit == 1)
                    {
                        product.coilInput.PassCount = product.loopVariableData.passCount[index];
                    }
                    else
                    {
                        product.coilInput.CircuitCount = product.loopVariableData.circuitCount[index];
                        product.priceInput.CircuitCount = product.coilInput.CircuitCount;
                    }

                }
                else if (loopVariableType == LoopVariableType.FinPitch)
                {
                    product.coilInput.FinPitch = product.loopVariableData.finPitch[index];
                    product.priceInput.FinDistance = product.coilInput.FinPitch;
                }
                else if (loopVariableType == LoopVariableType.RowCount)
                {
                    product.coilInput.RowCount = product.loopVariableData.rowCount[index];
                    product.priceInput.RowCount = product.coilInput.RowCount;
                }
            }





        }






    }
}
