/*
 * Wraps a single Coil instance behind a flat set of read/write properties: callers set inputs as
 * properties, call Compute, then read results back from the same or other properties. Compute
 * copies the properties into a fresh CoilInput, translating a few mode flags along the way. It
 * then hands the input to the Coil for one of three runs: an air pressure drop only, a shunt
 * calculation or a full calculation. Afterwards it copies the CoilOutput fields back into the
 * properties. Several properties act as both input and output, so a Compute call overwrites what
 * the caller set. ClearCalculator zeroes most properties between runs, and the remaining methods
 * forward geometry, version, database and expiry queries to the same Coil instance.
 */
using System;
using System.Data.OleDb;

namespace Calterex.LordeRio.Business
{
	/// <summary>
	/// Coil Calculator
	/// </summary>
	public class Calculator
	{
		#region "Declarations"
		/// <summary>
		/// The one Coil instance behind every Compute, LoadSpecialDataBase, GetVersion,
		/// GetExpireDate, GetGeometryName and GetXT call in this class. It is created with the
		/// Calculator and never replaced, so whatever state it keeps between calls is shared by all
		/// of them.
		/// </summary>
		private Coil SingleCoilObject = new Coil();

        /// <summary>
        /// Backing fields for the public properties below. Each starts at zero or an empty string.
        /// The accessors read and write them directly, so nothing is range-checked in this class.
        /// </summary>
        private double _test1=0;
        private double _test2=0;
        private double _test3=0;
        private double _test4=0;
        private double _test5=0;
        private double _test6=0;
        private double _test7=0;
        private double _test8=0;
        private double _test9=0;
        private double _test10=0;
        private double _test11=0;
        private double _test12=0;
        private double _test13=0;
        private double _test14=0;
        private int _selectionDensityTempMode=0;
        private double _airFlowIn=0;
        private int _airFlowVelocitySelectionMode=0;
        private double _altitude=0;
        private double _atmPressure=0;
        private double _byPassRatio=0;
        private int _calculationAirOutTempMode=0;
        private int _calculationMode=0;
        private double _capacityRatio=0;
        private double _coilInsideVolume=0;
        private int _coilType=0;
        private double _conPressureVal=0;
        private double _cp=0;
        private double _cpa=0;
        private double _d0=0;
        private double _density=0;
        private int _densityMode=0;
        private int _diameterSelectionMode=0;
        private double _dIn=0;
        private double _dmIn=0;
        private double _dmOut=0;
        private double _dPa=0;
        private double _dPaDry=0;
        private double _dPg=0;
        private double _dPgP=0;
        private double _dryWeight=0;
        private double _e=0;
        private string _errorDescription="";
        private int _errorNumber=0;
        private int _errorShowDialog=0;
        private int _errorThrowException=0;
        private double _exchangeSurface=0;
        private double _fanA=0;
        private double _fanB=0;
        private double _fanC=0;
        private double _fanCount=0;
        private double _fanD=0;
        private int _finMaterialID=0;
        private double _finPitch=0;
        private double _finThickness=0;
        private double _fiOut=0;
        private double _fiOutP=0;
        private double _flowUnit=0;
        private double _fluidFlow=0;
        private double _fluidFlowFirst=0;
        private double _fluidFlowP=0;
        private double _fluidFlowPrimary=0;
        private int _fluidID=0;
        private double _freezingPoint=0;
        private string _geometryCode="";
        private string _geometryDm="";
        private int _geometryID=0;
        private double _globalExchangeCoefficient=0;
        private double _ha=0;
        private double _hao=0;
        private int _headerMatID=0;
        private double _height=0;
        private double _hr=0;
        private double _hrinVal=0;
        private double _hroutVal=0;
        private int _humidtyWetBulbSelectionMode=0;
        private double _inletWetBulbTemperature=0;
        private int _isVallavio=0;
        private double _k=0;
        private double _ka=0;
        private double _kf=0;
        private double _kt=0;
        private double _ldMax=0;
        private double _length=0;
        private double _lh=0;
        private int _loadSelectionMode=0;
        private double _logMeanTemperature=0;
        private double _lr=0;
        private double _massFlow=0;
        private double _mixtureRatio=0;
        private double _nCirc=0;
        private double _nPass=0;
        private double _nRows=0;
        private double _nTubes=0;
        private int _numberofCircuitPassSelectionMode=0;
        private double _outletWetBulbTemperature=0;
        private double _pr=0;
        private double _pra=0;
        private int _pressureAltitudeDensitySelectionMode=0;
        private double _pSteam=0;
        private double _q=0;
        private double _qDuy=0;
        private double _qDuyP=0;
        private double _qGiz=0;
        private double _qGizP=0;
        private double _qP=0;
        private double _refTempforDensity=0;
        private double _relativeHumidty=0;
        private double _ro=0;
        private double _roa=0;
        private double _rowTh=0;
        private double _shunt3WayControl=0;
        private double _spareCapacity=0;
        private double _sparerfinSurface=0;
        private int _steamTempSteamPressSelectionMode=0;
        private double _surfaceRatio=0;
        private double _surfaceReserve=0;
        private double _surfResArea=0;
        private double _tai=0;
        private double _tao=0;
        private double _taoP=0;
        private double _tcond=0;
        private double _tevap=0;
        private double _tgi=0;
        private double _tgiFirst=0;
        private double _tgo=0;
        private double _tgoP=0;
        private double _tgoPControl=0;
        private double _th=0;
        private double _tr=0;
        private double _tsc=0;
        private double _tsh=0;
        private double _tSteam=0;
        private int _tubeMaterialID=0;
        private double _tubeSideReynoldNumber=0;
        private double _tubeThickness=0;
        private double _twbout=0;
        private double _vela=0;
        private double _vg=0;
        private double _vm=0;
        private double _vMax=0;
        private double _vMin=0;
        private double _vs=0;
        private double _vsa=0;
        private double _wai=0;
        private double _wao=0;
        private double _width=0;
        private double _xl=0;
        private double _xt=0;
        private double _fanLossRatio=0;
        private string _password="";
        /// <summary>
        /// Unlike the other fields, these four have no initializer and start at the default 0.0.
        /// Their properties have private setters, so only Compute and ClearCalculator change them.
        /// </summary>
        private double _distributorInletDiameter;
        private double _distributorPressureDrop;
        private double _distributorTubeDiameter;
        private double _distributorNozzleNumber;
        /// <summary>
        /// Filled from the coil output's fluid mass flow. Compute never sends it as an input; the
        /// mass flow input comes from FluidFlow instead.
        /// </summary>
        private double _fluidMassFlow=0;
        private int _manifoldSetCount=0;

		
		#endregion
		#region "Methods"

		#region "General Purpose Methods"

		/// <summary>
		/// Builds a new CoilInput and CoilOutput on each call, so nothing from an earlier run is
		/// carried through them. It fills the input from the current property values and picks the
		/// Coil entry point from LoadSelectionMode and CalculationAirOutTempMode. AirFlowIn,
		/// Altitude, AtmPressure, DmIn, DmOut, FluidFlow, Tgi, Tao, Vela, MassFlow, NCirc and NPass
		/// are both read here and overwritten with outputs. A second Compute without resetting them
		/// therefore starts from the first run's results.
		/// </summary>
		public void Compute()
		{
		    var vCoil_in = new CoilInput();
            var vCoil_out = new CoilOutput();

            //AirFlowVelocitySelectionMode
            //0=air velocity mode; 1=air flow mode (m³/h)

                            
            vCoil_in.AirVolumetricFlowInlet = AirFlowIn;  //inlet air volumetric flow rate for AirFlowVelocitySelectionMode =1 (m³/h)
            vCoil_in.ModeAirFlow = AirFlowVelocitySelectionMode; ////airflow velocity sel mode; 0=air velocity mode; 1=air flow mode (m³/h)

            vCoil_in.AirAltitude = Altitude;//(m)
            vCoil_in.AirAtmosphericPressure = AtmPressure;//(bar)

            vCoil_in.ModeFluidFlow = CalculationMode; ////fluid flow calc mode

            // A FlowUnit of 1 overrides CalculationMode and forces mass-flow input. For example,
            // CalculationMode 1 with FlowUnit 1 ends at mode 0, so FluidFlow is sent as a mass
            // flow, not a volumetric one. The comparison is exact on a double, so only a stored
            // 1.0 triggers it.
            if (FlowUnit == 1)
                vCoil_in.ModeFluidFlow = 0;

            // Only one fluid-side value is sent. Mode 0 sends FluidFlow as the mass flow, mode 1
            // sends FluidFlow as the volumetric flow, and mode 2 sends Tgo as the fluid outlet
            // temperature. Any other mode value sends none of the three.
            if (vCoil_in.ModeFluidFlow == 0)
                vCoil_in.FldMassFlow = FluidFlow; //fluid mass flow inlet
            else if (vCoil_in.ModeFluidFlow == 1)
                vCoil_in.FldVolumetricFlowInlet = FluidFlow;
            else if (vCoil_in.ModeFluidFlow == 2)
                vCoil_in.FldTemperatureOutlet = Tgo; 
            
            vCoil_in.CoilType = CoilType;

            
            vCoil_in.AirDensityInlet = Density;

            // DensityMode 0, and any value other than 1, passes through unchanged. DensityMode 1
            // is replaced by SelectionDensityTempMode + 1, so SelectionDensityTempMode 0 gives 1
            // and 1 gives 2. DensityMode 2 and DensityMode 1 with SelectionDensityTempMode 1
            // therefore reach the Coil as the same value.
            vCoil_in.ModeAirReferenceMassFlow = DensityMode;
            if (vCoil_in.ModeAirReferenceMassFlow== 1)
                vCoil_in.ModeAirReferenceMassFlow = SelectionDensityTempMode+1;
                


            // Always 1; no property of this class controls the dry air pressure drop flag.
            vCoil_in.ModeCalculateAirPressureDropDry = 1;
            // DmIn and DmOut go in as the manifold diameters. A full run later overwrites both
            // with the diameters the Coil reports, so user-entered diameters are replaced.
            vCoil_in.ModeManifold = DiameterSelectionMode; ////diameter selection mode
            vCoil_in.ManifoldInletDiameter = DmIn; //(m)
            vCoil_in.ManifoldOutletDiameter = DmOut; //(m)
			

            // More data for SingleCoil object
            vCoil_in.ErrorShowDialog = ErrorShowDialog;
            // ErrorThrowException is also read at the end of Compute, where a value of 0 makes the
            // part-load bound check throw.
            vCoil_in.ErrorThrowException = ErrorThrowException;
            vCoil_in.FanA = FanA;
            vCoil_in.FanB = FanB;
            vCoil_in.FanC = FanC;
            vCoil_in.FanCount = FanCount;
            vCoil_in.FanD = FanD;	
            vCoil_in.FinMaterialID = FinMaterialID;
            vCoil_in.FinDistance = FinPitch;
            vCoil_in.FinThickness = FinThickness;
            vCoil_in.FldID = FluidID;
            vCoil_in.GeometryID = GeometryID;
            vCoil_in.ManifoldMaterialID = HeaderMatID;
            // Both the wet-bulb temperature and the relative humidity are always sent.
            // ModeAirMoistureInlet, taken from HumidtyWetBulbSelectionMode, is the only thing
            // telling the Coil which of them applies.
            vCoil_in.ModeAirMoistureInlet = HumidtyWetBulbSelectionMode;
            vCoil_in.AirTemperatureWetbulbInlet = InletWetBulbTemperature;
            vCoil_in.Length = Length;
            vCoil_in.ModeLoad = LoadSelectionMode;
            // MassFlow is sent as the air inlet mass flow and later replaced by the
            // AirMassFlowInlet the Coil returns.
            vCoil_in.AirMassFlowInlet = MassFlow;
            vCoil_in.FldMixtureRatio = MixtureRatio;
            vCoil_in.CircuitCount = NCirc;
            vCoil_in.PassCount = NPass;
            vCoil_in.RowCount = NRows; ////number of rows
            vCoil_in.TubeCount = NTubes; // Number of tubes in coil
            vCoil_in.ModePassOrCircuit = NumberofCircuitPassSelectionMode;
            vCoil_in.ModeAtmosphericPressure = PressureAltitudeDensitySelectionMode;
            vCoil_in.AirReferenceTemperature = RefTempforDensity;
            vCoil_in.AirHumidityInlet = RelativeHumidty;
            vCoil_in.SurfaceReserve = SurfaceReserve;
            vCoil_in.AirTemperatureInlet = Tai;
            vCoil_in.PartloadAirTemperatureOutlet = TaoP; ////part-load output air temperature
            vCoil_in.FldTemperatureCondensation = Tcond; ////condensing temperature
            vCoil_in.FldTemperatureEvaporation = Tevap;
            vCoil_in.FldTemperatureInlet = Tgi;
            vCoil_in.FldTemperatureSubCooling = Tsc;
            vCoil_in.FldTemperatureSuperHeating = Tsh;
            vCoil_in.TubeMaterialID = TubeMaterialID;
            vCoil_in.TubeThickness = TubeThickness;
		
		    // Vela is sent as the air velocity and later replaced by the AirVelocity the Coil
		    // returns.
		    vCoil_in.AirVelocity = Vela; //The air velocity value (average)
            vCoil_in.FanVolumetricFlowMax = VMax;
            vCoil_in.FanVolumetricFlowMin = VMin;
            vCoil_in.FanLossRatio = FanLossRatio;
            vCoil_in.ManifoldSetCount = ManifoldSetCount;
          
            // Passed through unchanged; this class applies no check to it.
            vCoil_in.Password = Password;

            //*************************************************************

            if (LoadSelectionMode == 2)
            {
                // LoadSelectionMode 2 is a pressure-drop-only run: the outlet air state comes from
                // Tao and FiOut, and only dPa is updated, from the return value of
                // ComputeAirPressureDrop. vCoil_out is not filled on this path. Every other output
                // property, the Test values, ErrorNumber and ErrorDescription keep what they held
                // before.
                vCoil_in.AirTemperatureOutlet = Tao;
                vCoil_in.AirHumidityOutlet = FiOut;
                dPa = SingleCoilObject.ComputeAirPressureDrop(vCoil_in);
            }
            else
            {
                // Any nonzero CalculationAirOutTempMode routes to ComputeShunt, with Tao as the
                // outlet air temperature and the mode value passed as the first argument. Zero
                // runs the plain Coil.Compute, where Tao is not set on the input.
                if (CalculationAirOutTempMode != 0)
                {
                    vCoil_in.AirTemperatureOutlet = Tao;

                    SingleCoilObject.ComputeShunt(CalculationAirOutTempMode, vCoil_in, vCoil_out);

                }
				else
				{
                    SingleCoilObject.Compute(vCoil_in, vCoil_out);
                }

                // Both the shunt and the plain path reach this point, so the same set of outputs
                // is copied back whichever of them produced it.
                Test1 = vCoil_out.Test1;
                Test2 = vCoil_out.Test2;
                Test3 = vCoil_out.Test3;
                Test4 = vCoil_out.Test4;
                Test5 = vCoil_out.Test5;
                Test6 = vCoil_out.Test6;
                Test7 = vCoil_out.Test7;
                Test8 = vCoil_out.Test8;
                Test9 = vCoil_out.Test9;
                Test10 = vCoil_out.Test10;
                Test11 = vCoil_out.Test11;
                Test12 = vCoil_out.Test12;
                Test13 = vCoil_out.Test13;
                Test14 = vCoil_out.Test14;

                // Input properties are overwritten here with whatever values the Coil reports for
                // them. For example, an AirFlowIn left at 0 in velocity mode becomes the returned
                // AirVolumetricFlowInlet.
                AirFlowIn = vCoil_out.AirVolumetricFlowInlet;
                Altitude = vCoil_out.AirAltitude;
                AtmPressure = vCoil_out.AirAtmosphericPressure;
                CapacityRatio = vCoil_out.CapacityRatio;
                CoilInsideVolume = vCoil_out.TubeInnerVolume;
                cp = vCoil_out.FldSpecificHeatInlet;
                cpa = vCoil_out.AirSpecificHeatInlet;
                D0 = vCoil_out.TubeOuterDiameter;
                dIn = vCoil_out.TubeInnerDiameter;
                DmIn = vCoil_out.ManifoldDiameterInlet;
                DmOut = vCoil_out.ManifoldDiameterOutlet;
                dPa = vCoil_out.AirPressureDrop;
                dPaDry = vCoil_out.AirPressureDropDry;
                dPg = vCoil_out.FldPressureDrop;
                dPgP = vCoil_out.PartloadFldPressureDrop;
                DryWeight = vCoil_out.Weight;
                E = vCoil_out.E;
                // Error state is taken from the output on each full run, so it reflects only the
                // latest calculation.
                ErrorDescription = vCoil_out.ErrorDescription;
                ErrorNumber = vCoil_out.ErrorNumber;
                ExchangeSurface = vCoil_out.ExchangeSurface;
                FiOut = vCoil_out.AirHumidityOutlet;
                FiOutP = vCoil_out.PartloadAirHumidityOutlet;
                // FluidFlow receives the volumetric inlet flow even when it was supplied as a mass
                // flow; the mass flow comes back separately in FluidMassFlow below.
                FluidFlow = vCoil_out.FldVolumetricFlowInlet;
                FluidFlowP = vCoil_out.PartloadFldVolumetricFlowInlet;
                FreezingPoint = vCoil_out.FldFreezingTemperature;
                GeometryCode = vCoil_out.GeometryCode;
                GeometryDm = vCoil_out.GeometryDiameter;
                GlobalExchangeCoefficient = vCoil_out.HeatTransferCoefficientOverall;
                Ha = vCoil_out.AirEnthalpyInlet;
                Hao = vCoil_out.AirEnthalpyOutlet;
                Height = vCoil_out.Height;
                HR = vCoil_out.HR;
                HrinVal = vCoil_out.FldEnthalpyInlet;
                HroutVal = vCoil_out.FldEnthalpyOutlet;
                IsVallavio = vCoil_out.VallavioCertified;
                k = vCoil_out.FldThermalConductivityInlet;
                ka = vCoil_out.AirThermalConductivityInlet;
                KF = vCoil_out.FinThermalConductivity;
                KT = vCoil_out.TubeThermalConductivity;
                LDmax = vCoil_out.LDmax;
                LH = vCoil_out.LH;
                LogMeanTemperature = vCoil_out.LogMeanTemperatureDifference;
                LR = vCoil_out.LR;
                MassFlow = vCoil_out.AirMassFlowInlet;
                NCirc = vCoil_out.CircuitCount;
                NPass = vCoil_out.PassCount;
                // OutletWetBulbTemperature and Twbout are both set from
                // AirTemperatureWetbulbOutlet, so after a full run they hold the same value.
                OutletWetBulbTemperature = vCoil_out.AirTemperatureWetbulbOutlet;
                Pr = vCoil_out.FldPrandtlNumberInlet;
                Pra = vCoil_out.AirPrandtlNumberInlet;
                Q = vCoil_out.Capacity;
                QDuy = vCoil_out.CapacitySensible;
                QDuyP = vCoil_out.PartloadCapacitySensible;
                QGiz = vCoil_out.CapacityLatent;
                QGizP = vCoil_out.PartloadCapacityLatent;
                QP = vCoil_out.PartloadCapacity;
                ro = vCoil_out.FldDensityInlet;
                roa = vCoil_out.AirDensityInlet;
                RowTh = vCoil_out.PartloadRowCountTheoretical;
                SpareCapacity = vCoil_out.PartloadCapacitySpare;
                SparerfinSurface = vCoil_out.PartloadSurfaceSpare;
                SurfaceRatio = vCoil_out.ExchangeSurfaceRatio;
                SurfResArea = vCoil_out.ExchangeSurfaceWithoutReserve;

                Tao = vCoil_out.AirTemperatureOutlet;
                // Tgi and Tgo are overwritten with the Coil's fluid temperatures, including the
                // Tgo that was sent as input when the fluid mode resolved to 2.
                Tgi = vCoil_out.FldTemperatureInlet;
                Tgo = vCoil_out.FldTemperatureOutlet;
                TgoP = vCoil_out.PartloadFldTemperatureOutlet;
                TH = vCoil_out.TH;
                TR = vCoil_out.TR;
                TubeSideReynoldNumber = vCoil_out.FldReynoldNumberInlet;
                Twbout = vCoil_out.AirTemperatureWetbulbOutlet;
                Vela = vCoil_out.AirVelocity;
                // CoilType 3 or 4 stores the vapor-phase tube velocity in Vg; every other coil
                // type stores the liquid-phase velocity. For example, CoilType 4 gives
                // FldVelocityTubeVapor and CoilType 1 gives FldVelocityTubeLiquid.
                if (CoilType == 3 || CoilType == 4)
                    Vg = vCoil_out.FldVelocityTubeVapor;
                else
                    Vg = vCoil_out.FldVelocityTubeLiquid;


                Vm = vCoil_out.FldVelocityManifoldInlet;

                Vs = vCoil_out.FldViscosityInlet;
                Vsa = vCoil_out.AirViscosityInlet;
                Wai = vCoil_out.AirMoistureContentInlet;
                Wao = vCoil_out.AirMoistureContentOutlet;
                // Width takes the Coil's Depth value; it is never sent as an input.
                Width = vCoil_out.Depth;
                XL = vCoil_out.XL;
                XT = vCoil_out.XT;
                FluidMassFlow = vCoil_out.FldMassFlow;
                // These four go through private setters, so callers can read them but only this
                // class writes them.
                DistributorPressureDrop = vCoil_out.DistributorPressureDrop;
                DistributorInletDiameter = vCoil_out.DistributorInletDiameter;
                DistributorTubeDiameter = vCoil_out.DistributorTubeDiameter;
                DistributorNozzleNumber = vCoil_out.DistributorNozzleNumber;

                // A part-load fluid outlet temperature of exactly -1 is treated as the given air
                // temperature being out of bound. The throw happens only when ErrorThrowException
                // is 0, and only after every output above has been copied. The properties
                // therefore still hold this run's results when the exception reaches the caller.
                if(vCoil_out.PartloadFldTemperatureOutlet==-1 && ErrorThrowException==0)
                    throw new Exception("Given air temperature is out of bound for partload calculation");
            }
		}
	
        #endregion
        #region Getting value of properties

		/// <summary>
		/// Test1 through Test14 are written only by a full Compute, from the matching CoilOutput
		/// fields. The pressure-drop-only branch and ClearCalculator leave them unchanged.
		/// </summary>
		public double Test1
		{
			get
			{
				return _test1;
			}
			set
			{
				_test1 = value;
			}
		}
		public double Test2
		{
			get
			{
				return _test2;
			}
			set
			{
				_test2 = value;
			}
		}
		public double Test3
		{
			get
			{
				return _test3;
			}
			set
			{
				_test3 = value;
			}
		}
		public double Test4
		{
			get
			{
				return _test4;
			}
			set
			{
				_test4 = value;
			}
		}
		public double Test5
		{
			get
			{
				return _test5;
			}
			set
			{
				_test5 = value;
			}
		}
		public double Test6
		{
			get
			{
				return _test6;
			}
			set
			{
				_test6 = value;
			}
		}
		public double Test7
		{
			get
			{
				return _test7;
			}
			set
			{
				_test7 = value;
			}
		}
		public double Test8
		{
			get
			{
				return _test8;
			}
			set
			{
				_test8 = value;
			}
		}
		public double Test9
		{
			get
			{
				return _test9;
			}
			set
			{
				_test9 = value;
			}
		}
		public double Test10
		{
			get
			{
				return _test10;
			}
			set
			{
				_test10 = value;
			}
		}
		public double Test11
		{
			get
			{
				return _test11;
			}
			set
			{
				_test11 = value;
			}
		}
		public double Test12
		{
			get
			{
				return _test12;
			}
			set
			{
				_test12 = value;
			}
		}
		public double Test13
		{
			get
			{
				return _test13;
			}
			set
			{
				_test13 = value;
			}
		}
		public double Test14
		{
			get
			{
				return _test14;
			}
			set
			{
				_test14 = value;
			}
		}
		/// <summary>
		/// Read only when DensityMode is 1, where it is sent as this value plus one.
		/// </summary>
		public int SelectionDensityTempMode
		{
			get
			{
				return _selectionDensityTempMode;
			}
			set
			{
				_selectionDensityTempMode = value;
			}
		}
		/// <summary>
		/// Sent as the inlet volumetric air flow and replaced by the Coil's value after a full run.
		/// </summary>
		public double AirFlowIn
		{
			get
			{
				return _airFlowIn;
			}
			set
			{
				_airFlowIn = value;
			}
		}
        public int AirFlowVelocitySelectionMode
		{
			get
			{
				return _airFlowVelocitySelectionMode;
			}
			set
			{
				_airFlowVelocitySelectionMode = value;
			}
		}
        /// <summary>
        /// Sent as the air altitude and replaced by the Coil's AirAltitude after a full run.
        /// </summary>
        public double Altitude
		{
			get
			{
				return _altitude;
			}
			set
			{
				_altitude = value;
			}
		}
        /// <summary>
        /// Sent as the atmospheric pressure and replaced by the Coil's AirAtmosphericPressure after
        /// a full run.
        /// </summary>
        public double AtmPressure
		{
			get
			{
				return _atmPressure;
			}
			set
			{
				_atmPressure = value;
			}
		}
        public double ByPassRatio
		{
			get
			{
				return _byPassRatio;
			}
			set
			{
				_byPassRatio = value;
			}
		}
        /// <summary>
        /// Zero selects the plain Coil.Compute path. Any other value selects ComputeShunt and is
        /// passed to it as its first argument.
        /// </summary>
        public int CalculationAirOutTempMode
		{
			get
			{
				return _calculationAirOutTempMode;
			}
			set
			{
				_calculationAirOutTempMode = value;
			}
		}

		/// <summary>
		/// Copied to ModeFluidFlow unless FlowUnit is 1. It decides whether FluidFlow (as a mass or
		/// a volumetric flow) or Tgo is the fluid-side input.
		/// </summary>
		public int CalculationMode
		{
			get
			{
				return _calculationMode;
			}
			set
			{
				_calculationMode = value;
			}
		}
        public double CapacityRatio
		{
			get
			{
				return _capacityRatio;
			}
			set
			{
				_capacityRatio = value;
			}
		}
        public double CoilInsideVolume
		{
			get
			{
				return _coilInsideVolume;
			}
			set
			{
				_coilInsideVolume = value;
			}
		}
        /// <summary>
        /// Sent to the Coil. After a full run it also chooses between the vapor velocity (types 3
        /// and 4) and the liquid velocity for Vg.
        /// </summary>
        public int CoilType
		{
			get
			{
				return _coilType;
			}
			set
			{
				_coilType = value;
			}
		}
        public double ConPressureVal
		{
			get
			{
				return _conPressureVal;
			}
			set
			{
				_conPressureVal = value;
			}
		}
        public double cp
		{
			get
			{
				return _cp;
			}
			set
			{
				_cp = value;
			}
		}
        public double cpa
		{
			get
			{
				return _cpa;
			}
			set
			{
				_cpa = value;
			}
		}
        public double D0
		{
			get
			{
				return _d0;
			}
			set
			{
				_d0 = value;
			}
		}
        public double Density
		{
			get
			{
				return _density;
			}
			set
			{
				_density = value;
			}
		}
        /// <summary>
        /// Sent as ModeAirReferenceMassFlow, except that a value of 1 is replaced by
        /// SelectionDensityTempMode + 1.
        /// </summary>
        public int DensityMode
		{
			get
			{
				return _densityMode;
			}
			set
			{
				_densityMode = value;
			}
		}
        public int DiameterSelectionMode
		{
			get
			{
				return _diameterSelectionMode;
			}
			set
			{
				_diameterSelectionMode = value;
			}
		}
        public double dIn
		{
			get
			{
				return _dIn;
			}
			set
			{
				_dIn = value;
			}
		}
        /// <summary>
        /// Input diameter for the manifold; after a full run it holds ManifoldDiameterInlet from
        /// the Coil.
        /// </summary>
        public double DmIn
		{
			get
			{
				return _dmIn;
			}
			set
			{
				_dmIn = value;
			}
		}
        public double DmOut
		{
			get
			{
				return _dmOut;
			}
			set
			{
				_dmOut = value;
			}
		}
        /// <summary>
        /// The only output written when LoadSelectionMode is 2, where it takes
        /// ComputeAirPressureDrop's return value. Otherwise it comes from AirPressureDrop.
        /// </summary>
        public double dPa
		{
			get
			{
				return _dPa;
			}
			set
			{
				_dPa = value;
			}
		}
        public double dPaDry
		{
			get
			{
				return _dPaDry;
			}
			set
			{
				_dPaDry = value;
			}
		}
        public double dPg
		{
			get
			{
				return _dPg;
			}
			set
			{
				_dPg = value;
			}
		}
        public double dPgP
		{
			get
			{
				return _dPgP;
			}
			set
			{
				_dPgP = value;
			}
		}
        public double DryWeight
		{
			get
			{
				return _dryWeight;
			}
			set
			{
				_dryWeight = value;
			}
		}
        public double E
		{
			get
			{
				return _e;
			}
			set
			{
				_e = value;
			}
		}
        /// <summary>
        /// Copied from the output on full runs only; Compute does not clear it beforehand.
        /// </summary>
        public string ErrorDescription
		{
			get
			{
				return _errorDescription;
			}
			set
			{
				_errorDescription = value;
			}
		}
        public int ErrorNumber
		{
			get
			{
				return _errorNumber;
			}
			set
			{
				_errorNumber = value;
			}
		}
        public int ErrorShowDialog
		{
			get
			{
				return _errorShowDialog;
			}
			set
			{
				_errorShowDialog = value;
			}
		}
        /// <summary>
        /// Sent to the Coil, and read by Compute itself: with 0, a part-load outlet temperature of
        /// -1 raises an exception.
        /// </summary>
        public int ErrorThrowException
		{
			get
			{
				return _errorThrowException;
			}
			set
			{
				_errorThrowException = value;
			}
		}
        public double ExchangeSurface
		{
			get
			{
				return _exchangeSurface;
			}
			set
			{
				_exchangeSurface = value;
			}
		}
    	public double FanA
		{
			get
			{
				return _fanA;
			}
			set
			{
				_fanA = value;
			}
		}

    	public double FanB
		{
			get
			{
				return _fanB;
			}
			set
			{
				_fanB = value;
			}
		}
    	public double FanC
		{
			get
			{
				return _fanC;
			}
			set
			{
				_fanC = value;
			}
		}
    	public double FanCount
		{
			get
			{
				return _fanCount;
			}
			set
			{
				_fanCount = value;
			}
		}
    	public double FanD
		{
			get
			{
				return _fanD;
			}
			set
			{
				_fanD = value;
			}
		}
		public int FinMaterialID
		{
			get
			{
				return _finMaterialID;
			}
			set
			{
				_finMaterialID = value;
			}
		}
        public double FinPitch
		{
			get
			{
				return _finPitch;
			}
			set
			{
				_finPitch = value;
			}
		}
        public double FinThickness
		{
			get
			{
				return _finThickness;
			}
			set
			{
				_finThickness = value;
			}
		}
        /// <summary>
        /// Sent as the outlet air humidity only on the pressure-drop-only path. Full runs replace
        /// it with AirHumidityOutlet.
        /// </summary>
        public double FiOut
		{
			get
			{
				return _fiOut;
			}
			set
			{
				_fiOut = value;
			}
		}
        public double FiOutP
		{
			get
			{
				return _fiOutP;
			}
			set
			{
				_fiOutP = value;
			}
		}
        /// <summary>
        /// Stored as a double, but only compared with exactly 1 in Compute, where it forces
        /// mass-flow input.
        /// </summary>
        public double FlowUnit
		{
			get
			{
				return _flowUnit;
			}
			set
			{
				_flowUnit = value;
			}
		}
        /// <summary>
        /// Input flow, read as a mass or a volumetric flow depending on the resolved mode. After a
        /// full run it always holds the volumetric inlet flow.
        /// </summary>
        public double FluidFlow
		{
			get
			{
				return _fluidFlow;
			}
			set
			{
				_fluidFlow = value;
			}
		}
        public double FluidFlowFirst
		{
			get
			{
				return _fluidFlowFirst;
			}
			set
			{
				_fluidFlowFirst = value;
			}
		}
        public double FluidFlowP
		{
			get
			{
				return _fluidFlowP;
			}
			set
			{
				_fluidFlowP = value;
			}
		}
        public double FluidFlowPrimary
		{
			get
			{
				return _fluidFlowPrimary;
			}
			set
			{
				_fluidFlowPrimary = value;
			}
		}
        public int FluidID
		{
			get
			{
				return _fluidID;
			}
			set
			{
				_fluidID = value;
			}
		}
        public double FreezingPoint
		{
			get
			{
				return _freezingPoint;
			}
			set
			{
				_freezingPoint = value;
			}
		}
        public string GeometryCode
		{
			get
			{
				return _geometryCode;
			}
			set
			{
				_geometryCode = value;
			}
		}
        public string GeometryDm
		{
			get
			{
				return _geometryDm;
			}
			set
			{
				_geometryDm = value;
			}
		}
		/// <summary>
		/// Sent to the Coil by Compute. It is also the key that GetGeometryName and GetXT pass, so
		/// those answer for the geometry currently set.
		/// </summary>
		public int GeometryID
		{
			get
			{
				return _geometryID;
			}
			set
			{
				_geometryID = value;
			}
		}
        public double GlobalExchangeCoefficient
		{
			get
			{
				return _globalExchangeCoefficient;
			}
			set
			{
				_globalExchangeCoefficient = value;
			}
		}
        public double Ha
		{
			get
			{
				return _ha;
			}
			set
			{
				_ha = value;
			}
		}
        public double Hao
		{
			get
			{
				return _hao;
			}
			set
			{
				_hao = value;
			}
		}

		public int HeaderMatID
		{
			get
			{
				return _headerMatID;
			}
			set
			{
				_headerMatID = value;
			}
		}
        public double Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}
        public double HR
		{
			get
			{
				return _hr;
			}
			set
			{
				_hr = value;
			}
		}
        public double HrinVal
		{
			get
			{
				return _hrinVal;
			}
			set
			{
				_hrinVal = value;
			}
		}
        public double HroutVal
		{
			get
			{
				return _hroutVal;
			}
			set
			{
				_hroutVal = value;
			}
		}

		public int HumidtyWetBulbSelectionMode
		{
			get
			{
				return _humidtyWetBulbSelectionMode;
			}
			set
			{
				_humidtyWetBulbSelectionMode = value;
			}
		}
        public double InletWetBulbTemperature
		{
			get
			{
				return _inletWetBulbTemperature;
			}
			set
			{
				_inletWetBulbTemperature = value;
			}
		}
        public int IsVallavio
		{
			get
			{
				return _isVallavio;
			}
			set
			{
				_isVallavio = value;
			}
		}
        public double k
		{
			get
			{
				return _k;
			}
			set
			{
				_k = value;
			}
		}
        public double ka
		{
			get
			{
				return _ka;
			}
			set
			{
				_ka = value;
			}
		}
        public double KF
		{
			get
			{
				return _kf;
			}
			set
			{
				_kf = value;
			}
		}
        public double KT
		{
			get
			{
				return _kt;
			}
			set
			{
				_kt = value;
			}
		}
        public double LDmax
		{
			get
			{
				return _ldMax;
			}
			set
			{
				_ldMax = value;
			}
		}
        public double Length
		{
			get
			{
				return _length;
			}
			set
			{
				_length = value;
			}
		}
        public double LH
		{
			get
			{
				return _lh;
			}
			set
			{
				_lh = value;
			}
		}
        /// <summary>
        /// A value of 2 runs the pressure-drop-only path; every other value runs a full or shunt
        /// calculation. It is also sent as ModeLoad.
        /// </summary>
        public int LoadSelectionMode
		{
			get
			{
				return _loadSelectionMode;
			}
			set
			{
				_loadSelectionMode = value;
			}
		}
        public double LogMeanTemperature
		{
			get
			{
				return _logMeanTemperature;
			}
			set
			{
				_logMeanTemperature = value;
			}
		}
        public double LR
		{
			get
			{
				return _lr;
			}
			set
			{
				_lr = value;
			}
		}
        /// <summary>
        /// Sent as the air inlet mass flow and replaced by the Coil's AirMassFlowInlet after a full
        /// run.
        /// </summary>
        public double MassFlow
		{
			get
			{
				return _massFlow;
			}
			set
			{
				_massFlow = value;
			}
		}
        public double MixtureRatio
		{
			get
			{
				return _mixtureRatio;
			}
			set
			{
				_mixtureRatio = value;
			}
		}
        /// <summary>
        /// Sent as the circuit count and replaced by the Coil's CircuitCount after a full run;
        /// NPass behaves the same way with PassCount.
        /// </summary>
        public double NCirc
		{
			get
			{
				return _nCirc;
			}
			set
			{
				_nCirc = value;
			}
		}
        public double NPass
		{
			get
			{
				return _nPass;
			}
			set
			{
				_nPass = value;
			}
		}
        public double NRows
		{
			get
			{
				return _nRows;
			}
			set
			{
				_nRows = value;
			}
		}
        public double NTubes
		{
			get
			{
				return _nTubes;
			}
			set
			{
				_nTubes = value;
			}
		}
        public int NumberofCircuitPassSelectionMode
		{
			get
			{
				return _numberofCircuitPassSelectionMode;
			}
			set
			{
				_numberofCircuitPassSelectionMode = value;
			}
		}
        public double OutletWetBulbTemperature
		{
			get
			{
				return _outletWetBulbTemperature;
			}
			set
			{
				_outletWetBulbTemperature = value;
			}
		}
        public double Pr
		{
			get
			{
				return _pr;
			}
			set
			{
				_pr = value;
			}
		}
        public double Pra
		{
			get
			{
				return _pra;
			}
			set
			{
				_pra = value;
			}
		}
        public int PressureAltitudeDensitySelectionMode
		{
			get
			{
				return _pressureAltitudeDensitySelectionMode;
			}
			set
			{
				_pressureAltitudeDensitySelectionMode = value;
			}
		}
        public double PSteam
		{
			get
			{
				return _pSteam;
			}
			set
			{
				_pSteam = value;
			}
		}
        public double Q
		{
			get
			{
				return _q;
			}
			set
			{
				_q = value;
			}
		}
        public double QDuy
		{
			get
			{
				return _qDuy;
			}
			set
			{
				_qDuy = value;
			}
		}
        public double QDuyP
		{
			get
			{
				return _qDuyP;
			}
			set
			{
				_qDuyP = value;
			}
		}
        public double QGiz
		{
			get
			{
				return _qGiz;
			}
			set
			{
				_qGiz = value;
			}
		}
        public double QGizP
		{
			get
			{
				return _qGizP;
			}
			set
			{
				_qGizP = value;
			}
		}
        public double QP
		{
			get
			{
				return _qP;
			}
			set
			{
				_qP = value;
			}
		}

		public double RefTempforDensity
		{
			get
			{
				return _refTempforDensity;
			}
			set
			{
				_refTempforDensity = value;
			}
		}
        public double RelativeHumidty
		{
			get
			{
				return _relativeHumidty;
			}
			set
			{
				_relativeHumidty = value;
			}
		}
        public double ro
		{
			get
			{
				return _ro;
			}
			set
			{
				_ro = value;
			}
		}
        public double roa
		{
			get
			{
				return _roa;
			}
			set
			{
				_roa = value;
			}
		}
        public double RowTh
		{
			get
			{
				return _rowTh;
			}
			set
			{
				_rowTh = value;
			}
		}
        public double Shunt3WayControl
		{
			get
			{
				return _shunt3WayControl;
			}
			set
			{
				_shunt3WayControl = value;
			}
		}
        public double SpareCapacity
		{
			get
			{
				return _spareCapacity;
			}
			set
			{
				_spareCapacity = value;
			}
		}
        public double SparerfinSurface
		{
			get
			{
				return _sparerfinSurface;
			}
			set
			{
				_sparerfinSurface = value;
			}
		}

		public int SteamTempSteamPressSelectionMode
		{
			get
			{
				return _steamTempSteamPressSelectionMode;
			}
			set
			{
				_steamTempSteamPressSelectionMode = value;
			}
		}
        public double SurfaceRatio
		{
			get
			{
				return _surfaceRatio;
			}
			set
			{
				_surfaceRatio = value;
			}
		}
        public double SurfaceReserve
		{
			get
			{
				return _surfaceReserve;
			}
			set
			{
				_surfaceReserve = value;
			}
		}
        public double SurfResArea
		{
			get
			{
				return _surfResArea;
			}
			set
			{
				_surfResArea = value;
			}
		}
        public double Tai
		{
			get
			{
				return _tai;
			}
			set
			{
				_tai = value;
			}
		}
        /// <summary>
        /// Input for the pressure-drop-only and shunt paths, and output of every full run.
        /// </summary>
        public double Tao
		{
			get
			{
				return _tao;
			}
			set
			{
				_tao = value;
			}
		}
        public double TaoP
		{
			get
			{
				return _taoP;
			}
			set
			{
				_taoP = value;
			}
		}
        public double Tcond
		{
			get
			{
				return _tcond;
			}
			set
			{
				_tcond = value;
			}
		}
        public double Tevap
		{
			get
			{
				return _tevap;
			}
			set
			{
				_tevap = value;
			}
		}
        /// <summary>
        /// Sent as the fluid inlet temperature and replaced by FldTemperatureInlet after a full
        /// run.
        /// </summary>
        public double Tgi
		{
			get
			{
				return _tgi;
			}
			set
			{
				_tgi = value;
			}
		}
        public double TgiFirst
		{
			get
			{
				return _tgiFirst;
			}
			set
			{
				_tgiFirst = value;
			}
		}
        /// <summary>
        /// Input only when the fluid mode resolves to 2; a full run always replaces it with
        /// FldTemperatureOutlet.
        /// </summary>
        public double Tgo
		{
			get
			{
				return _tgo;
			}
			set
			{
				_tgo = value;
			}
		}
        public double TgoP
		{
			get
			{
				return _tgoP;
			}
			set
			{
				_tgoP = value;
			}
		}
        public double TgoPControl
		{
			get
			{
				return _tgoPControl;
			}
			set
			{
				_tgoPControl = value;
			}
		}
        public double TH
		{
			get
			{
				return _th;
			}
			set
			{
				_th = value;
			}
		}
        public double TR
		{
			get
			{
				return _tr;
			}
			set
			{
				_tr = value;
			}
		}
        public double Tsc
		{
			get
			{
				return _tsc;
			}
			set
			{
				_tsc = value;
			}
		}
        public double Tsh
		{
			get
			{
				return _tsh;
			}
			set
			{
				_tsh = value;
			}
		}
        public double TSteam
		{
			get
			{
				return _tSteam;
			}
			set
			{
				_tSteam = value;
			}
		}

		public int TubeMaterialID
		{
			get
			{
				return _tubeMaterialID;
			}
			set
			{
				_tubeMaterialID = value;
			}
		}
        public double TubeSideReynoldNumber
		{
			get
			{
				return _tubeSideReynoldNumber;
			}
			set
			{
				_tubeSideReynoldNumber = value;
			}
		}
        public double TubeThickness
		{
			get
			{
				return _tubeThickness;
			}
			set
			{
				_tubeThickness = value;
			}
		}
        public double Twbout
		{
			get
			{
				return _twbout;
			}
			set
			{
				_twbout = value;
			}
		}
        public double Vela
		{
			get
			{
				return _vela;
			}
			set
			{
				_vela = value;
			}
		}
        /// <summary>
        /// Holds the vapor tube velocity for CoilType 3 or 4 and the liquid tube velocity
        /// otherwise.
        /// </summary>
        public double Vg
		{
			get
			{
				return _vg;
			}
			set
			{
				_vg = value;
			}
		}
        public double Vm
		{
			get
			{
				return _vm;
			}
			set
			{
				_vm = value;
			}
		}
        public double VMax
		{
			get
			{
				return _vMax;
			}
			set
			{
				_vMax = value;
			}
		}
        public double VMin
		{
			get
			{
				return _vMin;
			}
			set
			{
				_vMin = value;
			}
		}
        public double Vs
		{
			get
			{
				return _vs;
			}
			set
			{
				_vs = value;
			}
		}
        public double Vsa
		{
			get
			{
				return _vsa;
			}
			set
			{
				_vsa = value;
			}
		}
        public double Wai
		{
			get
			{
				return _wai;
			}
			set
			{
				_wai = value;
			}
		}
        public double Wao
		{
			get
			{
				return _wao;
			}
			set
			{
				_wao = value;
			}
		}
        /// <summary>
        /// Holds the Coil's Depth output; Compute never sends it as input.
        /// </summary>
        public double Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}
        public double XL
		{
			get
			{
				return _xl;
			}
			set
			{
				_xl = value;
			}
		}
        public double XT
		{
			get
			{
				return _xt;
			}
			set
			{
				_xt = value;
			}
		}


        public double FanLossRatio
        {
            get
            {
                return _fanLossRatio;
            }
            set
            {
                _fanLossRatio = value;
            }
        }
        /// <summary>
        /// Sent unchanged into CoilInput.Password on every Compute.
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// Read-only to callers: the private setter lets only Compute and ClearCalculator assign
        /// it.
        /// </summary>
        public double DistributorInletDiameter
        {
            get
            {
                return _distributorInletDiameter;
            }
            private set
            {
                _distributorInletDiameter = value;
            }
        }

        public double DistributorPressureDrop
        {
            get
            {
                return _distributorPressureDrop;
            }
            private set
            {
                _distributorPressureDrop = value;
            }
        }

        public double DistributorTubeDiameter
        {
            get
            {
                return _distributorTubeDiameter;
            }
            private set
            {
                _distributorTubeDiameter = value;
            }
        }

        public double DistributorNozzleNumber
        {
            get
            {
                return _distributorNozzleNumber;
            }
            private set
            {
                _distributorNozzleNumber = value;
            }
        }

        /// <summary>
        /// Output only; written from FldMassFlow on full runs and not reset by ClearCalculator.
        /// </summary>
        public double FluidMassFlow
        {
            get
            {
                return _fluidMassFlow;
            }
            set
            {
                _fluidMassFlow = value;
            }
        }

        /// <summary>
        /// Sent unchanged as ManifoldSetCount. Nothing in this class writes it back or resets it.
        /// </summary>
        public int ManifoldSetCount
        {
            get
            {
                return _manifoldSetCount;
            }
            set
            {
                _manifoldSetCount = value;
            }
        }
		#endregion // Getting properties

		#region "Special purpose methods"
        /// <summary>
        /// Gets the DLL's version
        /// Usefull for tracing purposes 
        /// </summary>
        /// <returns>Version information</returns>
        public Version GetVersion()
        {
            // Forwards to the shared Coil instance and returns its answer unchanged.
            return (SingleCoilObject.GetVersion());
        }

        /// <summary>
        /// Gets the sub refprop version
        /// </summary>
        public Version GetRefpropVersion()
        {
            return new Version(0,0,0,0);
        }

        /// <summary>
        /// Loads the special coil geometry database
        /// </summary>
        /// <param name="FileName"></param>
        public void LoadSpecialDataBase(string FileName)
        {
            // Loads into the same Coil instance that Compute uses. FileName is forwarded without
            // any check here.
            SingleCoilObject.LoadSpecialDataBase(FileName);
        }
		
        /// <summary>
        /// Gets the expiration date of the license validation file
        /// </summary>
        /// <returns>Expiration date</returns>
		public DateTime GetExpireDate()
		{
			// Forwards to the shared Coil instance and returns its date unchanged.
			return(SingleCoilObject.GetExpireDate());
		}

        /// <summary>
        /// Clears input and output values
        /// </summary>
		public void ClearCalculator()
		{
            // Zeroes most inputs and outputs, including the mode selectors, so afterwards
            // CalculationMode 0 means mass-flow input and CalculationAirOutTempMode 0 means the
            // plain Compute path. It leaves LoadSelectionMode, DensityMode,
            // SelectionDensityTempMode, FlowUnit, MassFlow, MixtureRatio, FanLossRatio,
            // ManifoldSetCount, Password, ErrorShowDialog, ErrorThrowException, ErrorNumber,
            // ErrorDescription and Test1 to Test14 untouched, so those carry into the next
            // Compute. The Coil instance itself is not reset.
            Tai = 0;
            AtmPressure = 0;
            AirFlowIn = 0;
            Tgi = 0;
            TgiFirst = 0;
            Tgo = 0;
            TgoP = 0;
            Shunt3WayControl = 0;
            TgoPControl = 0;
            ByPassRatio = 0;
            XT = 0;
            XL = 0;
            D0 = 0;
            TubeThickness = 0;
            FinThickness = 0;
            KT = 0;
            KF = 0;
            RelativeHumidty = 0;
            FiOut = 0;
            FiOutP = 0;
            GeometryID = 0;
            FluidID = 0;
            FinPitch = 0;
            DmIn = 0;
            DmOut = 0;
            FluidFlowFirst = 0;
            FluidFlow = 0;
            FluidFlowPrimary = 0;
            FluidFlowP = 0;
            Length = 0;
            NTubes = 0;
            NRows = 0;
            NCirc = 0;
            FinMaterialID = 0;
            TubeMaterialID = 0;
            Q = 0;
            QP = 0;
            QDuy = 0;
            CapacityRatio = 0;
            QGiz = 0;
            ro = 0;
            Vs = 0;
            cp = 0;
            k = 0;
            Pr = 0;
            Vela = 0;
            dPa = 0;
            dPaDry = 0;
            dPg = 0;
            dPgP = 0;
            dIn = 0;
            Altitude = 0;
            Density = 0;
            NPass = 0;
            Ha = 0;
            Hao = 0;
            Wao = 0;
            Wai = 0;
            Vg = 0;
            Vm = 0;
            Height = 0;
            Width = 0;
            DryWeight = 0;
            InletWetBulbTemperature = 0;
            OutletWetBulbTemperature = 0;
            ExchangeSurface = 0;
            SpareCapacity = 0;
            SurfaceRatio = 0;
            SurfaceReserve = 0;
            DiameterSelectionMode = 0;
            AirFlowVelocitySelectionMode = 0;
            PressureAltitudeDensitySelectionMode = 0;
            HumidtyWetBulbSelectionMode = 0;
            NumberofCircuitPassSelectionMode = 0;
            LogMeanTemperature = 0;
            SteamTempSteamPressSelectionMode = 0;
            CoilInsideVolume = 0;
            GlobalExchangeCoefficient = 0;
            TubeSideReynoldNumber = 0;
            FreezingPoint = 0;
            Tao = 0;
            TaoP = 0;
            CoilType = 0;
            Tevap = 0;
            Tcond = 0;
            TSteam = 0;
            PSteam = 0;
            Tsc = 0;
            Tsh = 0;
            ConPressureVal = 0;
            HrinVal = 0;
            HroutVal = 0;
            CalculationMode = 0;
            CalculationAirOutTempMode = 0;
            LR = 0;
            LDmax = 0;
            LH = 0;
            HR = 0;
            TH = 0;
            TR = 0;
            E = 0;
            Twbout = 0;
            RowTh = 0;
            SparerfinSurface = 0;
            FanA = 0;
            FanB = 0;
            FanC = 0;
            FanD = 0;
            VMin = 0;
            VMax = 0;
            FanCount = 0;
            SurfResArea = 0;
            HeaderMatID = 0;
            // Allowed despite the private setters because this runs inside the class.
            DistributorInletDiameter = 0;
            DistributorPressureDrop = 0;
            DistributorTubeDiameter = 0;
            DistributorNozzleNumber = 0;
		} // ClearCalculator

		public string GetGeometryName()
		{
			// Reads GeometryID at call time, so GeometryID must be set before asking for the name.
			return(SingleCoilObject.GetGeometryName(GeometryID));
		} // GetGeometryName

		public double GetXT()
		{
			// Returns the Coil's XT for the current GeometryID without changing the XT property,
			// which only a full Compute fills.
			return(SingleCoilObject.GetXT(GeometryID));
		} // GetXT
	

		#endregion // Special purpose methods
		#endregion // Methods
	} // Class Calculator
}
