/*
 * Turns configured value expressions into concrete values for a product, holds the tree of mapping
 * actions, builds the final selection result, supplies generated property descriptors and serves
 * localized messages. ValueExpressionEvaluator first puts each variable's current value into the
 * expression text. Unless the expression is a string value, it then hands that text to an XPath
 * engine, which computes the number. SelectionOutputGenerator converts every finally selected
 * product and clears the error fields. HyperTypeDescriptor replaces standard reflection property
 * descriptors with emitted subclasses that call property accessors directly, caching one per
 * property. Language builds a table of languages indexed by ID and reads each language's messages
 * from embedded resources on first use, keyed by the Message enum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Text;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Data;
using System.Globalization;
using System.Resources;
using System.IO.IsolatedStorage;

using Selleno.LordeRio;
using Calterex.Price;

namespace Calterex.Selection
{
    public static partial class Selection 
    
    {
        #region ######################### ValueExpressionEvaluator ###########################

        private static partial class ValueExpressionEvaluator
        {
            /// <summary>
            /// Navigator over a one-element document whose only role is to host
            /// XPathNavigator.Evaluate, so the XPath engine computes the arithmetic in an
            /// expression without needing any node data; it is static and shared by every
            /// evaluation.
            /// </summary>
            private static XPathNavigator EvaluatorObject = new XPathDocument(new StringReader("<r/>")).CreateNavigator();

            #region EvaluateNoPreParsedValue

            /// <summary>
            /// Computes a value expression for one product by text substitution followed by
            /// evaluation. For a numeric expression the XPath result is cast to double, so the
            /// substituted text must form an XPath expression that yields a number. A string value
            /// expression is returned as the substituted text without being evaluated. Exceptions
            /// from GetVariableValue propagate to the caller.
            /// </summary>
            private static object EvaluateNoPreParsedValue(ValueExpressionData valueExpressionData, ProductData product)
            {
                // Works on a local copy of the formatted text, so the template in
                // valueExpressionData stays unchanged and can be evaluated again for the next
                // product.
                string expression = valueExpressionData.valueStringFormatted;

                // With no variable list the expression is evaluated exactly as stored, for example
                // a plain constant.
                if (valueExpressionData.usedVariables != null)
                {
                    //1) replace the variables in the expression with the value
                    for (int i = 0; i < valueExpressionData.usedVariables.Count; i++)
                    {
                        // Read fresh on every call, so the result reflects the product's current
                        // input, output and string data.
                        object value = GetVariableValue(product, valueExpressionData.usedVariables[i]);

                        // With the invariant culture a value of 2.5 becomes "2.5" even where the
                        // current culture writes "2,5", which XPath would not read as one number;
                        // integers and strings use their default ToString text.
                        string replaceText;
                        //convert double using invariant notation forcing a decimal point
                        if (valueExpressionData.usedVariables[i].typeEnumerated == VariableType.Double)
                            replaceText = Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture);
                        else
                            replaceText = value.ToString();

                        // Replace swaps every occurrence of the indexed name, so a variable used
                        // twice needs only one entry in usedVariables; if its value is 1.5, both
                        // occurrences become "1.5".
                        expression = expression.Replace(valueExpressionData.usedVariables[i].nameIndexed, replaceText);

                        //replace $(Variable) with the value
                    }
                }

                // String value expressions return the substituted text here; numeric ones continue
                // to the XPath evaluation, whose result is cast to double.
                if (valueExpressionData.isStringValue)
                    return expression;

                //Parse and calculate the expression (no further references in the expression)
                return (double)EvaluatorObject.Evaluate(expression);
            }

            #endregion
            #region GetVariableValue

            /// <summary>
            /// Reads one variable's current value from the product, choosing the source by
            /// category. Property-backed categories read through the variable's PropertyInfo from
            /// the matching sub-object of ProductData. String input and output categories read a
            /// slot from the indexed array and pick the field matching the variable's type. An
            /// unlisted category, an empty slot or a null result throws, so a null is never
            /// returned.
            /// </summary>
            private static object GetVariableValue(ProductData data, Variable variable)
            {
                // Stays null if a string variable's type is not String, Int32 or Double, which
                // ends in the 'could not be found' exception below.
                object value = null;

                switch (variable.category)
                {
                    // The four property-backed categories differ only in which object of the
                    // product is passed to GetValue; a null property value also reaches the check
                    // at the end.
                    case VariableCategory.CoilInput:
                        value = variable.propertyInfo.GetValue(data.coilInput);
                        break;
                    case VariableCategory.CoilOutput:
                        value = variable.propertyInfo.GetValue(data.coilOutput);
                        break;
                    case VariableCategory.PriceInput:
                        value = variable.propertyInfo.GetValue(data.priceInput);
                        break;
                    case VariableCategory.PriceOutput:
                        value = variable.propertyInfo.GetValue(data.priceOutput);
                        break;
                    case VariableCategory.StringInput:
                        // An unassigned slot is reported with its own message before any field is
                        // read, separating it from a value that is merely missing.
                        if (data.stringInputData[variable.index] == null)
                            throw new Exception("The variable " + variable.ToString() + " has no value assigned and can therefore not be used");

                        // The enumerated type picks which of the three stored representations is
                        // returned; the boxed int or double is then formatted by the caller.
                        switch (variable.typeEnumerated)
                        {
                            case VariableType.String:
                                value = data.stringInputData[variable.index].stringValue;
                                break;
                            case VariableType.Int32:
                                value = data.stringInputData[variable.index].intValue;
                                break;
                            case VariableType.Double:
                                value = data.stringInputData[variable.index].doubleValue;
                                break;
                        }
                        break;
                    // Mirrors the string input case against stringOutputData, with the same null
                    // check and the same choice by type.
                    case VariableCategory.StringOutput:
                        if (data.stringOutputData[variable.index] == null)
                            throw new Exception("The variable " + variable.ToString() + " has no value assigned and can therefore not be used");

                        switch (variable.typeEnumerated)
                        {
                            case VariableType.String:
                                value = data.stringOutputData[variable.index].stringValue;
                                break;
                            case VariableType.Int32:
                                value = data.stringOutputData[variable.index].intValue;
                                break;
                            case VariableType.Double:
                                value = data.stringOutputData[variable.index].doubleValue;
                                break;
                        }
                        break;
                    // Categories other than these six cannot supply values to an expression, so
                    // they fail here instead of yielding null.
                    default:
                        throw new Exception("The variable " + variable.ToString() + " cannot be used in a value expression");
                }

                // Catches both a null property value and a string variable of an unhandled type.
                if (value == null)
                    throw new Exception("The variable '" + variable.ToString() + "' could not be found");

                return value;
            }

            #endregion
        }

        #endregion
        #region ######################### MapLogic ###########################

        /// <summary>
        /// Represents a map action containing the variable and value to be set, the logic and the optional dependent logic when 
        /// the main logic applies
        /// </summary>
        class MapLogic
        {
            /// <summary>
            /// Pairs one target variable with the value expressions available for it; a MapLogic
            /// can hold several such pairs.
            /// </summary>
            public class VariableAndValueExpression
            {
                public Variable variable;
                public ValueExpressionData[] valueExpressions;
            }

            public int priorityID;
            public LogicExpressionData logic;
            public MappingLevel level;
            /// <summary>
            /// Nested actions form a tree under this entry; the parent field below holds the
            /// reverse link.
            /// </summary>
            public MapLogic[] dependentLogic;
            public VariableAndValueExpression[] variableAndValueExpression;

            //  Only internally used in the Logic loop executor
            public MapLogic parent;
        }

        #endregion
        #region ######################### SelectionOutputGenerator ###########################


        ///<summary>
        ///Generates the output of the selection after it has finished
        ///</summary>
        static class SelectionOutputGenerator
        {
            /// <summary>
            /// Fills the result object after a selection has finished. A caller-supplied output
            /// object is reused and overwritten; otherwise a new one is created. Each product in
            /// productsFinal is converted with the configuration's variable collection, so the
            /// order and length of the array follow productsFinal exactly.
            /// </summary>
            public static SelectionOutput Generate(SelectionOutput selectionOutput, SelectionData selectionData)
            {
                if (selectionOutput == null)
                    selectionOutput = new SelectionOutput();

                // Tags the result with the configuration file version that produced it.
                selectionOutput.ConfigurationFileVersion = selectionData.configFileData.generalInformation.ConfigFileVersion;

                // Assign number of Products found.
                selectionOutput.NumberOfProductsFound = selectionData.selectionLoopData.NumberOfProductsFound;

                // Products copy.
                int count = selectionData.productsFinal.Count;
                // A fresh array replaces any earlier product list on a reused output object; with
                // zero final products it is empty rather than null.
                selectionOutput.SelectedProducts = new SelectionProduct[count];
                for (int i = 0; i < count; i++)
                {
                    // Conversion needs the variable collection from the configuration data, not
                    // only the product itself.
                    selectionOutput.SelectedProducts[i] =
                        ProductDataToSelectionProductConverter.Convert(selectionData.productsFinal[i], selectionData.configFileData.variableCollection);
                }

                // No errors occured.
                selectionOutput.ErrorDescription = "";
                // Resetting the error fields matters when a reused output object carries an
                // earlier failure; an empty description and number 0 mark success.
                selectionOutput.ErrorNumber = 0;

                // Returns the same instance that was passed in, when one was given.
                return selectionOutput;
            }
        }
                
        #endregion
        #region ######################### HyperTypeDescriptor ###########################

        /// <summary>
        /// Provides the implementation for any wrapped objects created by
        /// HyperTypeDescriptionProvider.
        /// </summary>
        private class HyperTypeDescriptor : CustomTypeDescriptor
        {
            /// <summary>
            /// Built once in the constructor and returned by both GetProperties overloads, so
            /// wrapping is paid once per descriptor instance rather than on every call.
            /// </summary>
            private readonly PropertyDescriptorCollection propertyCollections;
            // Cache: PropertyInfo -> replacement (preserves identity between wrapping passes, etc)
            private static readonly Dictionary<PropertyInfo, PropertyDescriptor> properties
                = new Dictionary<PropertyInfo, PropertyDescriptor>();

            // Reflection.Emit bits
            private static readonly ModuleBuilder moduleBuilder;
            /// <summary>
            /// Incremented atomically so that every emitted type gets a unique name within the
            /// shared dynamic module, such as _c1 and _c2.
            /// </summary>
            private static int counter;

            /// <summary>
            /// Runs once, before the type is first used. The dynamic assembly is created with Run
            /// access, so emitted types live only in memory and are never saved to disk.
            /// </summary>
            static HyperTypeDescriptor() // prepare reflection.emit types
            {

                AssemblyName assemblyName = new AssemblyName("Calterex.Selection.dynamic");
                AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(
                    assemblyName, AssemblyBuilderAccess.Run);
                // Every descriptor type emitted by TryCreatePropertyDescriptor is defined in this
                // single module.
                moduleBuilder = assemblyBuilder.DefineDynamicModule("Calterex.Selection.dynamic.dll");
            }
            /// <summary>
            /// Wraps the parent's properties eagerly, so any descriptor types still missing for
            /// this component type are emitted during construction.
            /// </summary>
            internal HyperTypeDescriptor(ICustomTypeDescriptor parent)
                : base(parent)
            {
                propertyCollections = WrapProperties(parent.GetProperties());
            }

            /// <summary>
            /// Returns a collection of property descriptors for the object represented by this type descriptor.
            /// </summary>
            /// <param name="attributes">An array of type <see cref="T:System.Attribute" /> that is used as a filter.</param>
            /// <returns>
            /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection" /> containing the property descriptions for the object represented by this type descriptor.
            /// </returns>
            public sealed override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // The attribute filter is ignored; callers get the same wrapped collection as from
                // the parameterless overload.
                return propertyCollections;
            }

            /// <summary>
            /// Returns a collection of property descriptors for the object represented by this type descriptor.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection" /> containing the property descriptions for the object represented by this type descriptor.
            /// </returns>
            public sealed override PropertyDescriptorCollection GetProperties()
            {
                return propertyCollections;
            }

            // convert everything into typeless property descriptors
            // (unless already wrapped)
            static PropertyDescriptorCollection WrapProperties(
                PropertyDescriptorCollection oldProps)
            {
                // Same length as the source; each slot receives either the generated descriptor or
                // the original one, keeping the original order.
                PropertyDescriptor[] propArray = new PropertyDescriptor[oldProps.Count];
                // little overkill, but fine
                int i = 0;
                // Set once any descriptor is replaced; if none is, the original collection object
                // is returned unchanged.
                bool shrink = false;
                // ReflectPropertyDescriptor is internal to the framework, so it is looked up by
                // name from the assembly that defines PropertyDescriptor. If that lookup yields
                // null, no descriptor passes the reference comparison below and nothing is
                // wrapped.
                Type propertyDescriptorType = Assembly.GetAssembly(typeof(PropertyDescriptor)
                    ).GetType("System.ComponentModel.ReflectPropertyDescriptor");
                // The foreach variable cannot be passed by ref, so each descriptor is copied into
                // prop before TryCreatePropertyDescriptor may replace it.
                foreach (PropertyDescriptor p in oldProps)
                {
                    PropertyDescriptor prop = p;
                    // Only exact ReflectPropertyDescriptor instances are candidates; subclasses,
                    // custom descriptors and already generated ones fail the type check and are
                    // kept as they are.
                    if (ReferenceEquals(propertyDescriptorType,
                        prop.GetType())
                        && TryCreatePropertyDescriptor(ref prop)) shrink = true;
                    propArray[i++] = prop;
                }
                // The new collection is created read-only.
                return shrink ? new PropertyDescriptorCollection(propArray, true)
                    : oldProps;

            }

            // Try to bind to anything that can be accessed via reflection;
            // it's OK from the outside to return false
            static bool TryCreatePropertyDescriptor(
                ref PropertyDescriptor descriptor)
            {

                // Any exception during lookup or emission is swallowed and reported as false.
                try
                {
                    // we can only wrap the standard reflection descriptors
                    PropertyInfo prop = descriptor.ComponentType.GetProperty(descriptor.Name);
                    // GetProperty returns null when the component type has no public property of
                    // that name; the descriptor is then left as it was.
                    if (prop == null) return false; // nothing easy available

                    // Try to re-use an unpacked property
                    PropertyDescriptor predefined;
                    // The cache is shared by all instances and threads, so both the read and the
                    // later write lock on it. A hit returns the earlier generated descriptor, so a
                    // property already wrapped is not emitted again.
                    lock (properties)
                    {
                        if (properties.TryGetValue(prop, out predefined))
                        {
                            descriptor = predefined;
                            return true;
                        }
                    }

                    // create a method to build a new ChainingPropertyDescriptor
                    string typeName = "_c" + Interlocked.Increment(ref counter);
                    // The generated type is public, sealed and derives from
                    // ChainingPropertyDescriptor; the overrides defined below are attached to it
                    // before CreateType.
                    TypeBuilder type = moduleBuilder.DefineType(
                        typeName, TypeAttributes.Public | TypeAttributes.Sealed
                        | TypeAttributes.AutoClass | TypeAttributes.BeforeFieldInit,
                        typeof(ChainingPropertyDescriptor));

                    // Public constructor taking the original PropertyDescriptor, needed because
                    // the instance is later created through reflection with exactly that
                    // signature.
                    ConstructorBuilder consPac = type.DefineConstructor(
                        MethodAttributes.Public | MethodAttributes.HideBySig
                        | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                        CallingConventions.HasThis | CallingConventions.Standard,
                        new Type[] { typeof(PropertyDescriptor) });
                    // The emitted body passes this and the descriptor argument to the non-public
                    // ChainingPropertyDescriptor(PropertyDescriptor) constructor and returns,
                    // adding no logic of its own.
                    ILGenerator il = consPac.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldarg_1);
                    il.Emit(OpCodes.Call, typeof(ChainingPropertyDescriptor).GetConstructor(
                        BindingFlags.Instance | BindingFlags.NonPublic,
                        null, new Type[] { typeof(PropertyDescriptor) }, null));
                    il.Emit(OpCodes.Ret);

                    // type getter - works with value or reference types
                    if (prop.CanRead)
                    {
                        // GetValue override, emitted only for readable properties; otherwise the
                        // base implementation stays in effect.
                        MethodInfo sourceMethod = typeof(ChainingPropertyDescriptor).GetMethod(
                            "GetValue");
                        MethodBuilder getMethod = type.DefineMethod(sourceMethod.Name,
                            MethodAttributes.Public | MethodAttributes.HideBySig
                            | MethodAttributes.Virtual,
                            sourceMethod.CallingConvention, sourceMethod.ReturnType, new Type[] { typeof(object) });
                        il = getMethod.GetILGenerator();

                        // For a struct, the boxed component is unboxed into a local and that
                        // local's address is loaded, because an instance getter on a value type
                        // needs a managed pointer rather than the boxed object. Stloc_0 relies on
                        // this local being the first one declared in the method.
                        if (prop.DeclaringType.IsValueType)
                        {
                            // use a struct copy for getter if appropriate
                            LocalBuilder loc = il.DeclareLocal(prop.DeclaringType);
                            il.Emit(OpCodes.Ldarg_1);
                            il.Emit(OpCodes.Unbox_Any, prop.DeclaringType);
                            il.Emit(OpCodes.Stloc_0);
                            il.Emit(OpCodes.Ldloca_S, loc);
                        }
                        else
                        {
                            // otherwise just cast
                            il.Emit(OpCodes.Ldarg_1);
                            // Reference types need only a cast; a component of the wrong type
                            // makes the generated getter throw InvalidCastException.
                            il.Emit(OpCodes.Castclass, prop.DeclaringType);
                        }
                        // Calls the getter directly instead of going through reflection on each
                        // read.
                        il.Emit(OpCodes.Callvirt, prop.GetGetMethod());
                        // GetValue returns object, so a value-typed property result is boxed
                        // before returning; a reference result is returned as it is.
                        if (prop.PropertyType.IsValueType)
                        {
                            il.Emit(OpCodes.Box, prop.PropertyType);
                        }
                        il.Emit(OpCodes.Ret);
                        // Binds the emitted method as the override of the base GetValue.
                        type.DefineMethodOverride(getMethod, sourceMethod);
                    }

                    // type setter - value types are immutable so no need
                    bool supportsChangeEvents = descriptor.SupportsChangeEvents,
                        isReadOnly = descriptor.IsReadOnly;
                    {
                        // SupportsChangeEvents and IsReadOnly are baked into the generated type as
                        // constants copied from the original descriptor at creation time, so later
                        // changes to that descriptor are not reflected.
                        MethodInfo sourceMethod = typeof(ChainingPropertyDescriptor).GetProperty(
                            "SupportsChangeEvents").GetGetMethod();
                        MethodBuilder getMethod = type.DefineMethod(
                            sourceMethod.Name, MethodAttributes.Family | MethodAttributes.FamORAssem | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.Virtual,
                            sourceMethod.CallingConvention, sourceMethod.ReturnType, Type.EmptyTypes);
                        il = getMethod.GetILGenerator();
                        // Loads 1 for true or 0 for false, the IL form of a bool return value.
                        if (supportsChangeEvents)
                        {
                            il.Emit(OpCodes.Ldc_I4_1);
                        }
                        else
                        {
                            il.Emit(OpCodes.Ldc_I4_0);
                        }
                        il.Emit(OpCodes.Ret);
                        type.DefineMethodOverride(getMethod, sourceMethod);

                        sourceMethod = typeof(ChainingPropertyDescriptor).GetProperty(
                            "IsReadOnly").GetGetMethod();
                        getMethod = type.DefineMethod(
                         sourceMethod.Name, MethodAttributes.Family | MethodAttributes.FamORAssem | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.Virtual,
                            sourceMethod.CallingConvention, sourceMethod.ReturnType, Type.EmptyTypes);
                        il = getMethod.GetILGenerator();
                        if (isReadOnly)
                        {
                            il.Emit(OpCodes.Ldc_I4_1);
                        }
                        else
                        {
                            il.Emit(OpCodes.Ldc_I4_0);
                        }
                        il.Emit(OpCodes.Ret);
                        type.DefineMethodOverride(getMethod, sourceMethod);


                        // For a struct component only the getter and the two flag overrides are
                        // generated.
                        if (!prop.DeclaringType.IsValueType)
                        {
                            // SetValue is emitted only when the original descriptor is writable
                            // and the property has a setter.
                            if (!isReadOnly && prop.CanWrite)
                            {
                                sourceMethod = typeof(ChainingPropertyDescriptor).GetMethod(
                                    "SetValue");
                                MethodBuilder setMethod = type.DefineMethod(sourceMethod.Name,
                                    MethodAttributes.Public | MethodAttributes.HideBySig
                                    | MethodAttributes.Virtual, sourceMethod.CallingConvention,
                                    sourceMethod.ReturnType, new Type[] { typeof(object), typeof(object) });
                                il = setMethod.GetILGenerator();

                                // Casts the component, then converts the value argument: unboxed
                                // for value-typed properties, cast for reference ones; a null
                                // passed for a value-typed property makes Unbox_Any throw.
                                il.Emit(OpCodes.Ldarg_1);
                                il.Emit(OpCodes.Castclass, prop.DeclaringType);

                                il.Emit(OpCodes.Ldarg_2);

                                if (prop.PropertyType.IsValueType)
                                {
                                    il.Emit(OpCodes.Unbox_Any, prop.PropertyType);
                                }
                                else
                                {
                                    il.Emit(OpCodes.Castclass, prop.PropertyType);
                                }

                                // Calls the property's setter directly; the emitted override
                                // raises no change notification of its own.
                                il.Emit(OpCodes.Callvirt, prop.GetSetMethod());
                                il.Emit(OpCodes.Ret);
                                type.DefineMethodOverride(setMethod, sourceMethod);
                            }

                            // if it supports change events, need those too
                            if (supportsChangeEvents)
                            {
                                // but these aren't present on vanilla descriptors...
                                EventInfo eventInfo = prop.DeclaringType.GetEvent(
                                    prop.Name + "Changed");
                                // The event is found by the pattern PropertyName plus "Changed": a
                                // property Width needs a public event WidthChanged. Without one,
                                // no AddValueChanged or RemoveValueChanged override is emitted.
                                if (eventInfo != null)
                                {
                                    sourceMethod = typeof(ChainingPropertyDescriptor).GetMethod(
                                        "AddValueChanged");
                                    MethodBuilder addEvent = type.DefineMethod(
                                        sourceMethod.Name, MethodAttributes.Public | MethodAttributes.HideBySig
                                            | MethodAttributes.Virtual, sourceMethod.CallingConvention,
                                        sourceMethod.ReturnType, new Type[] { typeof(object), typeof(EventHandler) });
                                    il = addEvent.GetILGenerator();

                                    il.Emit(OpCodes.Ldarg_1);
                                    il.Emit(OpCodes.Castclass, prop.DeclaringType);

                                    il.Emit(OpCodes.Ldarg_2);
                                    // Subscribes the handler straight to the component's event
                                    // through its add accessor.
                                    il.Emit(OpCodes.Callvirt, eventInfo.GetAddMethod());
                                    il.Emit(OpCodes.Ret);
                                    type.DefineMethodOverride(addEvent, sourceMethod);



                                    sourceMethod = typeof(ChainingPropertyDescriptor).GetMethod(
                                        "RemoveValueChanged");
                                    MethodBuilder removeEvent = type.DefineMethod(
                                        sourceMethod.Name, MethodAttributes.Public | MethodAttributes.HideBySig
                                            | MethodAttributes.Virtual, sourceMethod.CallingConvention,
                                        sourceMethod.ReturnType, new Type[] { typeof(object), typeof(EventHandler) });
                                    il = removeEvent.GetILGenerator();

                                    il.Emit(OpCodes.Ldarg_1);
                                    il.Emit(OpCodes.Castclass, prop.DeclaringType);
                                    il.Emit(OpCodes.Ldarg_2);
                                    // Unsubscribes through the event's remove accessor, mirroring
                                    // the add override.
                                    il.Emit(OpCodes.Callvirt, eventInfo.GetRemoveMethod());

                                    il.Emit(OpCodes.Ret);
                                    type.DefineMethodOverride(removeEvent, sourceMethod);
                                }
                            }
                        }
                    }

                    // create the actual PropertyDescriptor instance via reflection
                    Type propertyType = type.CreateType();
                    // The generated type is instantiated with the original descriptor as its
                    // single constructor argument.
                    PropertyDescriptor tmp
                        = (propertyType.GetConstructor(new Type[] { typeof(PropertyDescriptor) }).Invoke(
                        new object[] { descriptor })) as PropertyDescriptor;
                    // If the created object is not a PropertyDescriptor, false is returned and the
                    // cache is left untouched.
                    if (tmp == null) { return false; } // should never happen
                    descriptor = tmp;

                    // add to the lookup table
                    lock (properties)
                    {
                        // Stores the new descriptor so that later wrapping of the same
                        // PropertyInfo returns this instance from the cache.
                        properties.Add(prop, descriptor);
                    }
                    return true; // success!
                }
                catch
                {
                    // WrapProperties then does not count this property as replaced.
                    return false; // just use the vanilla property descriptor, I guess
                }
            }
        }

        #endregion
        #region ######################### Language ###########################

        /// <summary>
        /// Provides localized message text. Languages are kept in a static array indexed by
        /// language ID and built on first use. Each language's messages are read from its embedded
        /// resource once and then served from memory.
        /// </summary>
        class Language
        {
            #region messageEnum
            /// <summary>
            /// Each entry's name is the key looked up in the language resources, and its position
            /// is its index in the loaded message array. Every language resource must therefore
            /// contain non-empty text for every entry, or loading that language fails.
            /// </summary>
            public enum Message
            {
                #region List of messages
                YouEntered,
                InCondition,
                SICanGet,
                InputDecimalError_XXX,
                InputShouldBeHigherThan_XXXXX,
                InputShouldBeLowerThan_XXXXX,
                InputInvalidValue_XXX,
                NoConfigFile,
                ErrorLoadingConfig,
                PasswordIncorrect,
                LicenseVersionMismatchSelection,
                LicenseVersionMismatchLordeRio,
                LicenseVersionMismatchPrice,
                LicenseExpired,
                UnexpectedErrorLoadingGeneralInfo,
                PriceDLLLicenseNotLoaded,
                ValidationNoValidRange_XX,
                UseStringInputs,
                StringInputBadFormat,
                CoilSelectionMsgAbort,
                CoilSelectionMsgErrorCircuitry,
                CoilSelectionMsgChangeParameters,
                CoilSelectionMsgLimit1,
                CoilSelectionMsgLimit10,
                CoilSelectionMsgLimit11,
                CoilSelectionMsgLimit12,
                CoilSelectionMsgLimit13,
                CoilSelectionMsgLimit14,
                CoilSelectionMsgLimit15,
                CoilSelectionMsgLimit16,
                CoilSelectionMsgLimit17,
                CoilSelectionMsgLimit18,
                CoilSelectionMsgLimit19,
                CoilSelectionMsgLimit20,
                CoilSelectionMsgLimit21,
                CoilSelectionMsgLimit22,
                CoilSelectionMsgLimit2,
                CoilSelectionMsgLimit3,
                CoilSelectionMsgLimit4,
                CoilSelectionMsgLimit5,
                CoilSelectionMsgLimit6,
                CoilSelectionMsgLimit7,
                CoilSelectionMsgLimit8,
                CoilSelectionMsgLimit9,
                CoilSelectionMsgLimitError,
                CoilSelectionMsgLimitErrorNoAdvise,
                UnexpectedErrLoadingConfigOnTblInput,
                UnexpectedErrLoadingConfigVariableNotKnown,
                UnexpectedErrLoadingConfigSInotKnown,
                UnexpectedErrLoadingConfigOnTblMap,
                UnexpectedErrLoadingConfigMapLevelNotKnown,
                UnexpectedErrLoadingConfigMapStringNotParsed,
                UnexpectedErrLoadingConfigOnTblOutput,
                UnexpectedErrLoadingConfigUnableToParseOutput,
                UnexpectedLicenseNotInPath,
                UnexpectedLErrorReadingLicense,
                UnexpectedErrMainLoop,
                UnexpectedErrProcessingSI,
                UnexpectedErrGeneratingOutput,
                UnexpectedConsiderPriceErrors,
                UnexpectedConsiderFRTerrors,
                UnexpectedCoilTypeNotHandled,
                UnexpectedCoilTypeNotAssigned,
                UnexpectedLogicBracketMisuse,
                UnexpectedLogicCantCompare_X,
                UnexpectedLogicError,
                UnexpectedLogicInvalidComparing,
                UnexpectedLogicNoComparingValue_X,
                UnexpectedLogicNoLogicAfterOperand,
                UnexpectedLogicNoOperand_X,
                UnexpectedLogicOperandMisuse_X,
                UnexpectedLogicOperandNotAllowed,
                UnexpectedLogicValueInvalid_XX,
                UnexpectedLogicVariableNotFound_X,
                UnexpectedLogicVariableNotSupported_X,
                UnexpectedErrInputProcessing,
                UnexpectedInputValue,
                UnexpectedNotInValidationRange,
                UnexpectedErrInputProcessingNoDefaultLogic,
                UnexpectedErrValueNotFound,
                UnexpectedNotInGivenRange,
                UnexpectedCoilTypeNotDetected,
                UnexpectedAutomaticCoilTypeNotPossible,
                UnexpectedInvalidVariableType_X,
                UnexpectedNoStringInputDefinition,
                UnexpectedValueDoesNotExist,
                UnexpectedErrProcessingLevelMapping,
                UnexpectedErrPopulatingCoils,
                UnexpectedVariableCategoryUnknown,
                UnexpectedErrReadingVariableCategory,
                UnexpectedErrMappingVariableInspection,
                UnexpectedErrPopulateCoilCombinationsForExpressions,
                UnexpectedErrSettingVariableCategory,
                UnexpectedErrSetObjectVariable,
                UnexpectedErrVariableTypeNotDefined,
                ValidationCoiType,
                ValidationModeShunt,
                ValidationModeFluidFlow,
                ValidationModeManifold,
                ValidationModeAtmosphericPressure,
                ValidationModePassOrCircuit,
                ValidationModeAirFlow,
                ValidationModeAirMoistureInlet,
                ValidationModeLoad,
                ValidationGeometryID,
                ValidationTubeMeterial,
                ValidationTubeThickness,
                ValidationFinMaterial,
                ValidationFinThickness,
                ValidationFinDistance,
                ValidationFinnedLength,
                ValidationNumberOfTubes,
                ValidationNumberOfRows,
                ValidationNumberOfCircuits,
                ValidationNumberOfPasses,
                ValidationManifoldSetCount,
                ValidationManifoldMaterial,
                ValidationInletManifoldDiameter,
                ValidationOutletManifoldDiameter,
                ValidationAtmosphericPressure,
                ValidationDensity,
                ValidationAltitude,
                ValidationAirVolumetricFlow,
                ValidationAirVelocity,
                ValidationAirMassFlow,
                ValidationAirOutletTemperature,
                ValidationAirInletTemperature,
                ValidationRelativeHumidity,
                ValidationWetbulbInletTemperature,
                ValidationModeCalculateAirPressureDropDry,
                ValidationNumberOfFans,
                ValidationFanFirstPolyFactorForPressure,
                ValidationFanSecondPolyFactorForPressure,
                ValidationFanThirdPolyFactorForPressure,
                ValidationFanFourthPolyFactorForPressure,
                ValidationFanMinimalVolumetricFlow,
                ValidationFanMaximalVolumetricFlow,
                ValidationPartloadAirOutletTemperature,
                ValidationFldID,
                ValidationMixtureRatio,
                ValidationFluidTemperatureAtInletSide,
                ValidationFluidTemperatureAtOutletSide,
                ValidationFluidVolumetricFlow,
                ValidationFluidMassFlow,
                ValidationCondensationTemperature,
                ValidationSuperHeatingTemperature,
                ValidationSubCoolingTemperature,
                ValidationAirOutletRelativeHumidity,
                ValidationManifoldConnectionPipeCount,
                PartloadOnlyForHeaterCooler,
                AirInletHigherThanFluidInlet,
                AirInletHigherThanFluidOutlet,
                AirInletLowerThanFluidInlet,
                AirInletLowerThanFluidOutlet,
                FluidInletLowerThanOutlet,
                FluidInletHigherThanOutlet,
                SelectAll,
                SelectionInputIsNull,
                StringInputLeadsToNoProducts,
                SelectCoilWithDecimalPassIsNotSuitableForEvapCond
                #endregion
            }
            #endregion

            #region AllLanguage struct receiving static methods

            /// <summary>
            /// Describes one language: its name, its ID, its embedded resource name and, once
            /// loaded, its messages.
            /// </summary>
            class LanguageInformation
            {
                /// <summary>
                /// Starts uninitialized with messages still null; GetMessage fills them on the
                /// first request for this language.
                /// </summary>
                public LanguageInformation(string name, int ID)
                {
                    this.name = name;
                    this.ID = ID;
                    this.IsInitialized = false;
                    // The ID is padded to two digits. For example, ("nl", 3) gives
                    // Calterex.Selection.Language.03.nl.Language.resources, which must match the
                    // embedded resource name exactly.
                    this.resourceFile = "Calterex.Selection.Language." + ID.ToString("00") + "." + name + ".Language.resources";
                }

                /// <summary>
                /// The language name e.g. EN
                /// </summary>
                public string name { get; set; }

                /// <summary>
                /// Path to the language resource file e.g. Calterex.Selection.Language.01.en.Language.resources
                /// </summary>
                public string resourceFile { get; set; }

                /// <summary>
                /// The language ID e.g. 1 - 01
                /// </summary>
                public int ID { get; set; }

                /// <summary>
                /// Bool to specify if the single language messages have been initialized
                /// </summary>
                public bool IsInitialized { get; set; }

                /// <summary>
                /// Contains all messages for a specific language
                /// </summary>
                public string[] messages = null;
            }

            /// <summary>
            /// List with definitions of all languages
            /// </summary>
            /// <returns></returns>
            private static List<LanguageInformation> GetLanguageDefinitions()
            {
                //define all languages here!
                /* define order

                1. en - English
                2. tr - Turkish
                3. nl - Dutch 
                */

                List<LanguageInformation> AllLanguageInformation = new List<LanguageInformation>()
                { 
                    new LanguageInformation("en", 1),
                    new LanguageInformation("tr", 2),
                    new LanguageInformation("nl", 3),
                };

                return AllLanguageInformation;
            }

            /// <summary>
            /// AllLanguages object array holding the language object for each language
            /// </summary>
            static LanguageInformation[] AllLanguages = null;

            /// <summary>
            /// Returns all defined Languages
            /// </summary>
            /// <returns></returns>
            private static LanguageInformation[] GetAllLanguageInformation()
            {
                // Builds a lookup in which a language's ID is its array index, so GetMessage
                // reaches a language without searching. With IDs 1, 2 and 3 the array has length 4
                // and slot 0 stays null. Any gap in the IDs also leaves a null slot, and a
                // repeated ID keeps the last definition.
                List<LanguageInformation> languages = GetLanguageDefinitions();

                int maxLanguageID = 0;
                for (int i = 0; i < languages.Count; i++)
                {
                    if (maxLanguageID < languages[i].ID)
                        maxLanguageID = languages[i].ID;
                }

                // Sized by the largest ID rather than by the count, because each entry is placed
                // at its ID.
                LanguageInformation[] singleLanguages = new LanguageInformation[maxLanguageID + 1];

                for (int i = 0; i < languages.Count; i++)
                {
                    singleLanguages[languages[i].ID] = languages[i];
                }

                return singleLanguages;
            }


            /// <summary>
            /// Returns all messages for a single file - the file is opened, resources read and the file is closed again
            /// </summary>
            private static string[] GetMessagesFromResource(string LanguageResource)
            {
                // One slot per Message value; the enum values run from 0 upward in declaration
                // order, so each entry's integer value is its slot.
                string[] messages = new string[Enum.GetValues(typeof(Message)).Length];

                //load assembly, has to be the assembly of Calterex selection! - get from static class
                Assembly assembly = Assembly.GetAssembly(typeof(Selection));

                var resources = assembly.GetManifestResourceNames();

                // If no resource with this name is embedded, the stream is null and constructing
                // the ResourceReader throws.
                using (Stream stream = Assembly.GetAssembly(typeof(Selection)).GetManifestResourceStream(LanguageResource))
                {
                    using (var reader = new ResourceReader(stream))
                    {
                        //read all messages for this language
                        UTF8Encoding Encoder = new UTF8Encoding();
                        string resourceType;
                        byte[] resourceData;

                        // Every enum entry is required. A missing key makes GetResourceData throw,
                        // and empty text is turned into an exception too; both are rethrown with
                        // the entry's name.
                        foreach (Message message in Enum.GetValues(typeof(Message)))
                        {
                            try
                            {
                                // GetResourceData returns the raw stored bytes of the entry rather
                                // than a deserialized string.
                                reader.GetResourceData(message.ToString(), out resourceType, out resourceData);
                                // The bytes are decoded as UTF-8 and the first character is
                                // removed, dropping the length prefix that precedes string data in
                                // the raw resource bytes.
                                messages[Convert.ToInt32(message)] = Encoder.GetString(resourceData).Remove(0, 1);

                                if (messages[Convert.ToInt32(message)] == "")
                                    throw new Exception();
                            }
                            catch (Exception)
                            {
                                // The original exception is discarded; the new message names the
                                // entry that is missing or empty.
                                throw new Exception("The error text of " + message.ToString() + " is not found in the language resource");
                            }
                        }

                        reader.Close();
                    }
                    stream.Close();
                }
                return messages;
            }

            /// <summary>
            /// Uses the language matching the current UI culture, falling back to English.
            /// </summary>
            public static string GetMessage(Message message)
            {
                return GetMessage(message, GetDefaultLanguageID());
            }

            /// <summary>
            /// Gets the message from a specific language with a given language ID
            /// </summary>
            public static string GetMessage(Message message, int LanguageID)
            {

                //read all resources if not yet done
                if (AllLanguages == null)
                {
                    // Double-checked initialization: the unlocked check keeps the common path
                    // cheap, and the second check inside the lock keeps two threads from both
                    // building the array. The lock key is a string literal also used in
                    // GetDefaultLanguageID, so both methods serialize on the same object.
                    lock ("LordeRioDLLLanguageReadAllResources") //to avoid another thread calling this
                    {
                        if (AllLanguages == null) //again check within lock to avoid a possible overwrite from another thread!
                            AllLanguages = GetAllLanguageInformation();
                    }
                }

                // ID 0 is treated as a request for the default language; slot 0 of AllLanguages
                // holds no language in the current definitions.
                if (LanguageID == 0)
                    LanguageID = GetDefaultLanguageID();

                //load messages if not yet done
                if (!AllLanguages[LanguageID].IsInitialized)
                {
                    // Each language is loaded once; the recheck inside the lock skips loading if
                    // another thread finished first. An ID beyond the array length throws
                    // IndexOutOfRangeException before this point.
                    lock ("LordeRioDLLLanguageLoadSingleLanguage")
                    {
                        if (!AllLanguages[LanguageID].IsInitialized)
                        {
                            // IsInitialized is set only after messages is assigned, so if loading
                            // throws it stays false and the next request tries the resource again.
                            AllLanguages[LanguageID].messages = GetMessagesFromResource(AllLanguages[LanguageID].resourceFile);
                            AllLanguages[LanguageID].IsInitialized = true;
                        }
                    }
                }

                //get message of requested language
                int messageID = Convert.ToInt32(message);

                // Looks up the text by the entry's integer value in the loaded array.
                return AllLanguages[LanguageID].messages[messageID];
            }

            /// <summary>
            /// The culture's two-letter name drives the choice; a Dutch UI culture gives "nl",
            /// which selects language 3.
            /// </summary>
            public static int GetDefaultLanguageID()
            {
                //Get the language from the current system culture
                string CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

                return GetDefaultLanguageID(CurrentCulture);
            }
            /// <summary>
            /// Scans the language table for an exact, case-sensitive name match and returns that
            /// language's ID; unknown names return 1. For example, "tr" returns 2 and "de" returns
            /// 1. The table is built first if no message has been requested yet.
            /// </summary>
            public static int GetDefaultLanguageID(string TwoLetterISOLanguageName)
            {

                int found = -1;

                if (AllLanguages == null)
                {
                    lock ("LordeRioDLLLanguageReadAllResources") //to avoid another thread calling this
                    {
                        if (AllLanguages == null) //again check within lock to avoid a possible overwrite from another thread!
                            AllLanguages = GetAllLanguageInformation();
                    }
                }

                for (int i = 0; i < AllLanguages.Length; i++)
                {
                    // Null slots, index 0 and any gaps between IDs, are skipped.
                    if (AllLanguages[i] != null && TwoLetterISOLanguageName == AllLanguages[i].name)
                    {
                        found = AllLanguages[i].ID;
                        break;
                    }
                }
                
                //English default language
                if (found == -1)
                    found = 1;

                return found;
            }

            #endregion
        }



        #endregion

    }
}
