/*
 * Converts exchanger calculation data between the CASER types and fixed-length MDblList
 * containers. Each nested list class fixes its length with one of the private size constants. It
 * fills itself through SetValues, which copies exactly that many leading values from a source
 * array. PWT and RWT group seven such lists, and PWTResult and RWTResult group an AIR block, a
 * result list and error codes. Their CASER-taking constructors copy data in, and
 * GetPWTAsCASERResult and GetAsRWTCASERResult copy it back out as fresh arrays. ADB, Control and
 * PWTtmp are separate holders that these PWT and result conversions do not touch.
 */
using System;

namespace MatlabCommon
{
    /// <summary>
    /// The outer class only scopes the nested types and shares the size constants; an instance of
    /// it holds no state.
    /// </summary>
    public class ExchangerDefinitions
    {
        /// <summary>
        /// Each SIZE_ constant is the MATLAB-style length N of one list type. MDblList allocates
        /// N+1 slots for it, and SetValues copies exactly N leading values, so source arrays need
        /// at least this many entries and any extra entries are ignored.
        /// </summary>
        private const int SIZE_TEMP = 20;
        private const int SIZE_DEFINITION = 20;
        private const int SIZE_GEOMETRY = 10;
        private const int SIZE_PHYSICAL = 20;
        private const int SIZE_ACOUSTIC_INPUT = 12;
        private const int SIZE_PARAMETER = 30;
        private const int SIZE_RESULT = 50;
        private const int SIZE_ACOUSTIC_RESULT = 12;
           /// <summary>
        /// consts needed for ADB
        /// </summary>
        private const int ADB_SIZE_DEFINITION = 10;
        private const int ADB_SIZE_GEOMETRY = 6;
        private const int ADB_SIZE_PHYSICAL = 10;
        private const int ADB_SIZE_PARAMETER = 10;
        private const int ADB_SIZE_RESULT = 10;

        /// <summary>
        /// SIZE_AIR_VALUES is the length of every one of the eleven lists in AIR; Control and
        /// Errorcodes use the two constants after it.
        /// </summary>
        private const int SIZE_AIR_VALUES = 4;
        private const int SIZE_CONTROL_VALUES = 50;
        private const int SIZE_ERRORCODES_VALUES = 12;

        public ExchangerDefinitions() { }

        /// <summary>
        /// The parameterless constructor creates N zeros, and the array constructor chains to it
        /// and then overwrites all N entries. The list classes from here down to Acoustic_result
        /// follow the same pattern with their own size constant.
        /// </summary>
        public class Temp : MDblList
        {
            public Temp() : base(SIZE_TEMP) { }
            public Temp(double[] temp)
                : this()
            {
                this.SetValues(temp);
            }
        }

        public class Definition : MDblList
        {
            public Definition() : base(SIZE_DEFINITION) { }
            public Definition(double[] definition)
                : this()
            {
                this.SetValues(definition);
            }
        }

        public class Geometry : MDblList
        {
            public Geometry() : base(SIZE_GEOMETRY) { }
            public Geometry(double[] geometry)
                : this()
            {
                this.SetValues(geometry);
            }
        }

        public class Physical : MDblList
        {
            public Physical() : base(SIZE_PHYSICAL) { }
            public Physical(double[] physical)
                : this()
            {
                this.SetValues(physical);
            }
        }

        public class Acoustic_input : MDblList
        {
            public Acoustic_input() : base(SIZE_ACOUSTIC_INPUT) { }
            public Acoustic_input(double[] acoustic_input)
                : this()
            {
                this.SetValues(acoustic_input);
            }
        }

        public class Parameter : MDblList
        {
            public Parameter() : base(SIZE_PARAMETER) { }
            public Parameter(double[] parameter)
                : this()
            {
                this.SetValues(parameter);
            }
        }

        public class Result : MDblList
        {
            public Result() : base(SIZE_RESULT) { }
            public Result(double[] result)
                : this()
            {
                this.SetValues(result);
            }
            /// <summary>
            /// Reads the CASER result's values array, which must hold at least SIZE_RESULT entries.
            /// </summary>
            public Result(CASER.CASERDefinitions.Result result)
                : this()
            {
                this.SetValues(result.values);
            }
        }

        public class Acoustic_result : MDblList
        {
            public Acoustic_result() : base(SIZE_ACOUSTIC_RESULT) { }
            public Acoustic_result(double[] acoustic_result)
                : this()
            {
                this.SetValues(acoustic_result);
            }
        }

        /// <summary>
        /// A default PWT holds seven lists, each created at its fixed size and therefore all zeros.
        /// </summary>
        public class PWT
        {
            public Definition definition;
            public Geometry geometry;
            public Physical physical;
            public Acoustic_input Acoustic_input;
            public Parameter Parameter;
            public Result result;
            public Acoustic_result Acoustic_result;

            public PWT()
            {
                this.definition = new Definition();
                this.geometry = new Geometry();
                this.physical = new Physical();
                this.Acoustic_input = new Acoustic_input();
                this.Parameter = new Parameter();
                this.result = new Result();
                this.Acoustic_result = new Acoustic_result();
            }
            /// <summary>
            /// this() first builds empty lists, and the assignments below replace them with lists
            /// filled from the CASER object. A CASER field shorter than its size constant makes
            /// SetValues throw IndexOutOfRangeException.
            /// </summary>
            public PWT(CASER.CASERDefinitions.PWT pwt)
                : this()
            {
                this.definition = new Definition(pwt.definition);
                this.geometry = new Geometry(pwt.geometry);
                this.physical = new Physical(pwt.physical);
                this.Parameter = new Parameter(pwt.parameter);
                this.Acoustic_input = new Acoustic_input(pwt.acoustic_input);
                this.result = new Result(pwt.result);
                this.Acoustic_result = new Acoustic_result(pwt.acoustic_result);
            }
        }

        /// <summary>
        /// Pairs an AIR block with a result list and error codes, all zero on default construction.
        /// </summary>
        public class PWTResult
        {
            public AIR air;
            public Result result;
            public Errorcodes errorcodes;

            public PWTResult()
            {
                this.air = new AIR();
                this.result = new Result();
                this.errorcodes = new Errorcodes();
            }
            public PWTResult(CASER.CASERDefinitions.PWTResult pwtResult)
                : this()
            {
                this.air = new AIR(pwtResult.air);
                this.result = new Result(pwtResult.result);
                this.errorcodes = new Errorcodes(pwtResult.errorcodes);
            }

            /// <summary>
            /// The nested initializers without new assign into the air, result and errorcodes
            /// objects that the CASER PWTResult constructor must already have created; a null one
            /// there would throw NullReferenceException. GetValues returns fresh arrays, so the
            /// returned object shares no storage with this one.
            /// </summary>
            public MatlabCommon.CASER.CASERDefinitions.PWTResult GetPWTAsCASERResult()
            {
                return new MatlabCommon.CASER.CASERDefinitions.PWTResult()
                    {
                        air = {
                            Vdot_h = this.air.Vdot_h.GetValues(),
                            Vdot = this.air.Vdot.GetValues(),
                            mdot = this.air.mdot.GetValues(),
                            T = this.air.T.GetValues(),
                            x = this.air.x.GetValues(),
                            xliquid = this.air.xliquid.GetValues(),
                            h = this.air.h.GetValues(),
                            rho = this.air.rho.GetValues(),
                            p = this.air.p.GetValues(),
                            v = this.air.v.GetValues(),
                            rF = this.air.rF.GetValues()
                        },
                        result = {
                            values = this.result.GetValues()
                        },
                        errorcodes = {
                            values = this.errorcodes.GetValues()
                        }
                    };
            }
        }

        /// <summary>
        /// RWT keeps the PWT layout. base() has already allocated the seven empty lists, and this
        /// constructor allocates them again at the same sizes.
        /// </summary>
        public class RWT : PWT
        {
            public RWT()
                : base()
            {
                this.definition = new Definition();
                this.geometry = new Geometry();
                this.physical = new Physical();
                this.Acoustic_input = new Acoustic_input();
                this.Parameter = new Parameter();
                this.result = new Result();
                this.Acoustic_result = new Acoustic_result();
            }
            /// <summary>
            /// Same copy as PWT(CASER.PWT), but it reads from the CASER RWT type.
            /// </summary>
            public RWT(CASER.CASERDefinitions.RWT rwt)
                : this()
            {
                this.definition = new Definition(rwt.definition);
                this.geometry = new Geometry(rwt.geometry);
                this.physical = new Physical(rwt.physical);
                this.Acoustic_input = new Acoustic_input(rwt.acoustic_input);
                this.Parameter = new Parameter(rwt.parameter);
                this.result = new Result(rwt.result);
                this.Acoustic_result = new Acoustic_result(rwt.acoustic_result);
            }
        }

        /// <summary>
        /// Reuses PWTResult's fields and differs only in the CASER types it converts from and to.
        /// </summary>
        public class RWTResult : PWTResult
        {
            public RWTResult()
                : base()
            {
                this.air = new AIR();
                this.result = new Result();
                this.errorcodes = new Errorcodes();
            }
            public RWTResult(CASER.CASERDefinitions.RWTResult rwtResult)
                : this()
            {
                this.air = new AIR(rwtResult.air);
                this.result = new Result(rwtResult.result);
                this.errorcodes = new Errorcodes(rwtResult.errorcodes);
            }
            /// <summary>
            /// Mirrors GetPWTAsCASERResult but yields the RWT CASER type.
            /// </summary>
            public MatlabCommon.CASER.CASERDefinitions.RWTResult GetAsRWTCASERResult()
            {
                // As in GetPWTAsCASERResult, the values go into members created by the CASER
                // RWTResult constructor, not into new objects.
                return new MatlabCommon.CASER.CASERDefinitions.RWTResult()
                    {
                        air = {
                            Vdot_h = this.air.Vdot_h.GetValues(),
                            Vdot = this.air.Vdot.GetValues(),
                            mdot = this.air.mdot.GetValues(),
                            T = this.air.T.GetValues(),
                            x = this.air.x.GetValues(),
                            xliquid = this.air.xliquid.GetValues(),
                            h = this.air.h.GetValues(),
                            rho = this.air.rho.GetValues(),
                            p = this.air.p.GetValues(),
                            v = this.air.v.GetValues(),
                            rF = this.air.rF.GetValues()
                        },
                        result = {
                            values = this.result.GetValues()
                        },
                        errorcodes = {
                            values = this.errorcodes.GetValues()
                        }
                    };
            }

        }

        /// <summary>
        /// ADB struct always has the structure of a PWT
        /// </summary>
        public class ADB
        {
            /// <summary>
            /// These are plain MDblList fields sized by the ADB_ constants. Unlike PWT, there are
            /// no acoustic lists and no conversion from CASER types.
            /// </summary>
            public MDblList definition;
            public MDblList geometry;
            public MDblList physical;
            public MDblList Parameter;
            public MDblList result;
            public ADB()
            {
                this.definition = new MDblList(ADB_SIZE_DEFINITION);
                this.geometry = new MDblList(ADB_SIZE_GEOMETRY);
                this.physical = new MDblList(ADB_SIZE_PHYSICAL);
                this.Parameter = new MDblList(ADB_SIZE_PARAMETER);
                this.result = new MDblList(ADB_SIZE_RESULT);
            }
        }

        /// <summary>
        /// Holds eleven lists of SIZE_AIR_VALUES entries, one per named quantity, all zero on
        /// default construction.
        /// </summary>
        public class AIR
        {
            public MDblList Vdot_h;
            public MDblList Vdot;
            public MDblList mdot;
            public MDblList T;
            public MDblList x;
            public MDblList xliquid; //liquid content in the air
            public MDblList h;
            public MDblList rho;
            public MDblList p;
            public MDblList v;
            public MDblList rF;
            public AIR()
            {
                this.Vdot_h = new MDblList(SIZE_AIR_VALUES);
                this.Vdot = new MDblList(SIZE_AIR_VALUES);
                this.mdot = new MDblList(SIZE_AIR_VALUES);
                this.T = new MDblList(SIZE_AIR_VALUES);
                this.x = new MDblList(SIZE_AIR_VALUES);
                this.xliquid = new MDblList(SIZE_AIR_VALUES);
                this.h = new MDblList(SIZE_AIR_VALUES);
                this.rho = new MDblList(SIZE_AIR_VALUES);
                this.p = new MDblList(SIZE_AIR_VALUES);
                this.v = new MDblList(SIZE_AIR_VALUES);
                this.rF = new MDblList(SIZE_AIR_VALUES);
            }

            /// <summary>
            /// Each CASER AIR array must have at least SIZE_AIR_VALUES entries; only that many
            /// leading values are copied into each list.
            /// </summary>
            public AIR(CASER.CASERDefinitions.AIR air)
                : this()
            {
                this.Vdot_h.SetValues(air.Vdot_h);
                this.Vdot.SetValues(air.Vdot);
                this.mdot.SetValues(air.mdot);
                this.T.SetValues(air.T);
                this.x.SetValues(air.x);
                this.xliquid.SetValues(air.xliquid);
                this.h.SetValues(air.h);
                this.rho.SetValues(air.rho);
                this.p.SetValues(air.p);
                this.v.SetValues(air.v);
                this.rF.SetValues(air.rF);
            }

            /// <summary>
            /// Makes a deep copy: each list is replaced by its Copy, so changing the clone leaves
            /// this instance untouched. The lists that AIR() allocates are overwritten by the
            /// initializer.
            /// </summary>
            public AIR Clone()
            {
                return new AIR()
{
Vdot_h = this.Vdot_h.Copy(),
Vdot = this.Vdot.Copy(),
mdot = this.mdot.Copy(),
T = this.T.Copy(),
x = this.x.Copy(),
xliquid = this.xliquid.Copy(),
h = this.h.Copy(),
rho = this.rho.Copy(),
p = this.p.Copy(),
v = this.v.Copy(),
rF = this.rF.Copy()
};
            }
        }

        /// <summary>
        /// Holds SIZE_CONTROL_VALUES entries taken from the CASER control's values array; unlike
        /// Errorcodes, it has no constructor taking a raw array.
        /// </summary>
        public class Control : MDblList
        {
            public Control() : base(SIZE_CONTROL_VALUES) { }
            public Control(CASER.CASERDefinitions.Control control)
                : this()
            {
                this.SetValues(control.values);
            }
        }

        /// <summary>
        /// Can be filled from a CASER object or from a raw array; both paths copy the first
        /// SIZE_ERRORCODES_VALUES entries.
        /// </summary>
        public class Errorcodes : MDblList
        {
            public Errorcodes() : base(SIZE_ERRORCODES_VALUES) { }
            public Errorcodes(CASER.CASERDefinitions.Errorcodes errorCodes)
                : this()
            {
                this.SetValues(errorCodes.values);
            }
            public Errorcodes(double[] errorCodes)
                : this()
            {
                this.SetValues(errorCodes);
            }
        }


        /// <summary>
        /// A plain value struct: it is copied on assignment, and every field reads 0 until it is
        /// set.
        /// </summary>
        public struct PWTtmp
        {
            public double Hoehe;
            public double Breite;
            public double G;
            public double Materialdicke;
            public double Plattenabstand;
            public double Plattenzahl;

            public double A_Inflow;

            public double vrefZL;
            public double vrefFL;
            public double dpZL;
            public double dpFL;

            public double A_Bypass;
            public double B_Bypass;
            public double vref_Bypass;
            public double dp_Bypass;

            public double RWZ_ZL;
            public double RWZ_FL;
            public double RWZ_ZL_DRY;
            public double RWZ_FL_DRY;

            public double cond;
            public double mcond;

            public double vrefStd;
            public double vrefStdZL; // Standard Bedarfsluftgeschwindgkeit
            public double vrefStdFL;
            public double dpStd;
            public double dpStdFL;

            public double Breite_neu;
            public double FreezingInputTemperature;

            public double dp_Bypass_FL;
            public double dp_Bypass_ZL;
            public double diffdp;
            public double dp_Erhoehung_Diffdruck;

            public double Iteration;

            public double dpBPCAPS_ZL;
            public double dpBPCAPS_FL;

            public double FreezingTemperature;
        }
    }

    /// <summary>
    /// Carries only a message and adds nothing beyond this constructor.
    /// </summary>
    public class FunctionFailedException : Exception
    {
        public FunctionFailedException(string message)
            : base(message) { }
    }
}
