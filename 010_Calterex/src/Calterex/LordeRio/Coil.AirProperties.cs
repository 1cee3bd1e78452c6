/*
 * Builds the air side of a coil calculation: the inlet and outlet air states, then the air-side
 * pressure drop and thermal resistance derived from them. DetermineAirProperties turns the input
 * into inlet conditions on the shared defs.Air object. These are atmospheric pressure, humidity,
 * densities, transport properties, dry-air mass flow, face velocity and Reynolds number. It also
 * loads database factors, which are kept between calls in fields of this class keyed on the coil.
 * FinalizeAirProperties then fills the outlet properties and outlet volumetric flow from the
 * outlet temperature, humidity and moisture content. AirdP and AirResistance read both states and
 * the stored factors, and CalculateTemperatureFromEnthalpy searches for the temperature whose
 * saturated-air enthalpy matches a target.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using Calterex;

namespace Calterex.LordeRio
{
	public partial class Coil : Coil_Interface
	{
		/// <summary>
		/// Fills the inlet side of air from the input p and the coil, in a fixed order. Pressure
		/// comes before humidity because the wet-bulb and humidity conversions take atmospheric
		/// pressure. Humidity comes before densities and the reference flow because they need the
		/// moisture content w, and densities come before the mass flow. IsSBS only decides whether
		/// pressure-drop factors are copied from the database rows. A missing database row stops
		/// the calculation with a CalterexException.
		/// </summary>
		void DetermineAirProperties(CoilInput p, defs.Air air, defs.Coil coil, bool IsSBS)
		{
			#region Determine air mass flow
			// --------------------------------------------------------------------
			//                 Determine air mass flow rate
			// --------------------------------------------------------------------
			if (p.ModeAirFlow == InputVelocity.VolumetricFlow)
				air.CalculationMode = defs.CalculationMode.VolumetricFlow;
			else if (p.ModeAirFlow == InputVelocity.Velocity)
				air.CalculationMode = defs.CalculationMode.Velocity;
			else if (p.ModeAirFlow == InputVelocity.MassFlow)
				air.CalculationMode = defs.CalculationMode.MassFlow;
			#endregion

			#region air.i.T
			// Inlet Temperature
			// -----------------
			air.i.T = p.AirTemperatureInlet;
			#endregion

			#region Determine Air Referece Temperature K

			// Temperature in kelvin at which the inlet transport properties are looked up further
			// down; it also turns an input density into a pressure.
			double AirReferenceTemperature_K;

			// Only the temperature-and-humidity reference mode takes the separate reference
			// temperature; every other mode, including Off, falls back to the inlet temperature,
			// which is why air.i.T is stored before this point.
			if (p.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.ReferenceTemperatureHumidity)
				AirReferenceTemperature_K = p.AirReferenceTemperature + 273.15;
			else
				// Use the air inlet temperature as the reference temperature
				AirReferenceTemperature_K = air.i.T_K;
			#endregion

			#region Atmospheric pressure
			// Atmospheric Pressure
			// --------------------
			if (p.ModeAtmosphericPressure == InputAtmosphericPressure.AtmosphericPressure)
			{
				air.Patmosphere = p.AirAtmosphericPressure;
				// Altitude and pressure are kept consistent whichever one is given; the other is
				// derived through AirCalculations.
				air.altitude = AirCalculations.altitude(air.Patmosphere);
			}
			else if (p.ModeAtmosphericPressure == InputAtmosphericPressure.Altitude)
			{
				air.altitude = p.AirAltitude;
				air.Patmosphere = AirCalculations.P(air.altitude);
			}
			else if (p.ModeAtmosphericPressure == InputAtmosphericPressure.Density)
			{
				// Ideal-gas law P = rho R T: for example 1.2 kg/m3 at 293.15 K gives 1.2 * 287.055
				// * 293.15, about 100980 Pa.
				air.Patmosphere = p.AirDensityInlet * 287.055 * AirReferenceTemperature_K; //287.055 is the specific gas constant of dry air
				air.altitude = AirCalculations.altitude(air.Patmosphere);
			}
			#endregion

			#region Huiidity (Psw, Pw, w, Tdew_K)
			// Humidity
			// --------
			if (p.ModeAirMoistureInlet == InputModeAirHumidityInlet.Humidity)
			{
				// Either relative humidity or wet-bulb temperature is given and the other is
				// derived from it at the pressure found above; if neither mode matches, phi keeps
				// whatever air held before.
				air.i.phi = p.AirHumidityInlet;
				air.i.Twb_K = AirCalculations.Twb(air.i.T_K, air.i.phi, air.Patmosphere);
			}
			else if (p.ModeAirMoistureInlet == InputModeAirHumidityInlet.WetbulbTemperature)
			{
				air.i.Twb = p.AirTemperatureWetbulbInlet;
				air.i.phi = AirCalculations.phi2(air.i.T_K, air.i.Twb_K, air.Patmosphere);
			}

			// Saturation pressure gives the vapour partial pressure, and that with atmospheric
			// pressure gives the moisture content w used by every density and mass flow below.
			air.i.Pws = AirCalculations.Pws(air.i.T_K);
			air.i.Pw = AirCalculations.Pw(air.i.Pws, air.i.phi);
			air.i.w = AirCalculations.w(air.i.Pw, air.Patmosphere);
			air.i.Tdew_K = AirCalculations.Tdew(air.i.T_K, air.i.phi);
			#endregion

			#region Calculate dry air reference mass flow / Verify Input
			// --------------------------------------------------------------------
			//                 For flow functions used in the program
			// --------------------------------------------------------------------

			if (p.ModeAirReferenceMassFlow > InputModeAirReferenceMassFlow.Off)
			{

				// Any mode above Off computes a reference mass flow, but only for volumetric-flow
				// and velocity input; with mass-flow input referenceMassFlow is left untouched.
				air.ModeAirReferenceMassFlow = p.ModeAirReferenceMassFlow;

				// Actual density reference option
				if (air.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.ActualDensity)
				{
					// The measured inlet density is taken directly as the reference density.
					air.referenceDensity = p.AirDensityInlet;
					air.referenceMoistureContent = -1;
				}

				// Determine Reference Density
				else if (air.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.ReferenceTemperatureHumidity ||
						air.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.ReferenceTemperature)
				{
					air.referenceTemperature = p.AirReferenceTemperature;

					// Reference state: saturation pressure at the reference temperature in kelvin,
					// then a reference relative humidity that is taken directly or derived from
					// the reference wet-bulb temperature, matching how the inlet humidity was
					// given.
					double Pws = AirCalculations.Pws(air.referenceTemperature + 273.15);
					double Pw = 0;

					if (p.ModeAirMoistureInlet == InputModeAirHumidityInlet.Humidity)
					{
						air.referenceHumidity = p.AirReferenceHumidity;
					}
					else if (p.ModeAirMoistureInlet == InputModeAirHumidityInlet.WetbulbTemperature)
					{
						air.referenceHumidity = AirCalculations.phi2(p.AirReferenceTemperature + 273.15, p.AirReferenceTemperatureWetBulb + 273.15, air.Patmosphere);
					}

					Pw = AirCalculations.Pw(Pws, air.referenceHumidity);
					air.referenceMoistureContent = AirCalculations.w(air.referenceTemperature + 273.15, air.referenceHumidity, air.Patmosphere);

					double muRef, cpRef, kRef, PrRef, rhoRef;
					AirRefProp(RefPropCacheAirInlet, air.referenceTemperature + 273.15, air.Patmosphere - Pw, out rhoRef, out muRef, out cpRef, out kRef, out PrRef);

					// Moist-air density from the ideal-gas law with molar masses 28.96 and 18.02
					// and the constant 8314.41. At 101325 Pa, 293.15 K and w = 0 this is about
					// 1.204 kg/m3; w = 0.01 scales it by 1.01 / 1.0161, to about 1.197 kg/m3.
					air.referenceDensity = 28.96 * air.Patmosphere / 8314.41 / (air.referenceTemperature + 273.15) *
											((air.referenceMoistureContent + 1) / (1 + air.referenceMoistureContent * 28.96 / 18.02));
				}

				// Actual density mode keeps moisture content -1, so the inlet value stands in here.
				double referenceW = air.referenceMoistureContent < 0 ? air.i.w : air.referenceMoistureContent;

				// Calculate air flow based on input flow rate type
				if (air.CalculationMode == defs.CalculationMode.VolumetricFlow)
				{
					// Convert to SI system
					double vf = p.AirVolumetricFlowInlet / 3600;
					// Dividing by 1 + w turns moist-air mass flow into dry-air mass flow: 3600
					// m3/h at 1.2 kg/m3 and w = 0.01 gives 1 * 1.2 / 1.01, about 1.188 kg/s.
					air.referenceMassFlow = air.referenceDensity * vf / (1 + referenceW);
				}

				if (air.CalculationMode == defs.CalculationMode.Velocity)
				{
					// Velocity times total face area gives the volumetric flow, followed by the
					// same dry-air conversion as the volumetric case.
					air.referenceMassFlow = p.AirVelocity * coil.faceAreaTotal * air.referenceDensity /
						(1 + referenceW);
				}
			}

			#endregion

			#region Specific Enthalpy
			// Specific Enthalpy
			// -----------------
			air.i.H = AirCalculations.H(air.i.T_K, air.i.w);
			#endregion

			#region Reference to air Refrigerant Properties
			// Reference to the air (REFPROP)
			// ------------------------------
			double rho, mu, cp, k, Pr;
			// Properties are looked up at the reference temperature chosen earlier and at the
			// dry-air partial pressure, atmospheric minus vapour pressure.
			AirRefProp(RefPropCacheAirInlet, AirReferenceTemperature_K, air.Patmosphere - air.i.Pw, out rho, out mu, out cp, out k, out Pr);

			// Density overridden if Atmospheric Pressure selected.
			if (p.ModeAtmosphericPressure == InputAtmosphericPressure.Density ||
				p.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.ActualDensity)
			{
				// A given density replaces only air.i.rho; rhoMixture below is still computed from
				// pressure, temperature and w.
				rho = p.AirDensityInlet;
			}

			air.i.rho = rho;
			air.i.mu = mu;
			air.i.Cp = cp;
			air.i.k = k;
			air.i.Pr = Pr;

			air.i.rhoMixture = 28.96 * air.Patmosphere / 8314.41 / air.i.T_K * (air.i.w + 1) /
							(1 + air.i.w * 28.96 / 18.02); // density of wet air
			#endregion

			#region Calculation mode
			// Calculation mode
			// ----------------
			air.ModeLoad = p.ModeLoad;

			// In part-load mode the outlet temperature is fixed by the input before any coil
			// calculation; otherwise air.o.T is not touched here.
			if (air.ModeLoad == InputModeLoad.Partload)
				air.o.T = p.PartloadAirTemperatureOutlet;
			#endregion

			#region Mass flow rate
			// Mass flow rate
			// --------------
			if (air.CalculationMode == defs.CalculationMode.VolumetricFlow)
			{
				// Inlet volumetric flow in m3/s, and face velocity over the total face area. The
				// mass flow is dry-air flow, either from the moist density or from the reference
				// flow found above.
				air.i.vf = p.AirVolumetricFlowInlet / 3600;
				if (p.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.Off)
				{
					air.mf = air.i.vf * air.i.rhoMixture / (1 + air.i.w);
				}
				else
				{
					air.mf = air.referenceMassFlow;
				}
				air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
			}

			// Velocity mode: volumetric flow is velocity times total face area, so 2.5 m/s over
			// 0.8 m2 gives 2 m3/s.
			if (air.CalculationMode == defs.CalculationMode.Velocity)
			{
				air.i.v = p.AirVelocity;
				air.i.vf = air.i.v * coil.faceAreaTotal;
				if (p.ModeAirReferenceMassFlow == InputModeAirReferenceMassFlow.Off)
				{
					air.mf = air.i.vf * air.i.rhoMixture / (1 + air.i.w);
				}
				else
				{
					air.mf = air.referenceMassFlow;
				}
			}
			else if (air.CalculationMode == defs.CalculationMode.MassFlow)
			{
				// Convert input from kg/h to kg/s
				air.mf = p.AirMassFlowInlet / 3600;
				// Mass-flow mode works backwards: dry-air flow times 1 + w, divided by the moist
				// density, gives the volumetric flow and then the face velocity.
				air.i.vf = air.mf / air.i.rhoMixture * (1 + air.i.w);
				air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
			}

			// Reynolds number on the air-side hydraulic diameter, using mass velocity through the
			// minimal free area and the inlet viscosity.
			air.i.Re = coil.tubeDiameterHydraulicAirSide * (air.mf / (coil.faceAreaMinimal) / air.i.mu);
			#endregion

			#region factorPdpcool

			// Database factors
			// The following parameters are used to calculate the pressure use.
			// In case of SBS are over-written with the values of the
			// coil 1.

			if (AirPressureDropCacheGeometryID != coil.geometryID ||
				AirPressureDropCacheFinDistance != coil.finDistance ||
				AirPressureDropCacheCoilType != coil.type)
			{
				// Rows match fin spacing and outer tube diameter in millimetres, rounded to three
				// decimals and written in invariant culture, plus the model ID; a fin distance of
				// 0.0021 m becomes FinSpacing=2.1.
				DataRow[] foundRows = ds.Tables[dsIndexes.tbl_FactorAirPressureDrop].Select("FinSpacing=" + Math.Round(coil.finDistance * 1000, 3).ToString(CultureInfo.InvariantCulture) + " AND DiameterOut=" + Math.Round(coil.tubeDiameterExternal * 1000, 3).ToString(CultureInfo.InvariantCulture) + " AND ModelID=" + coil.modelID.ToString());

				if (!IsSBS)
				{
					// With no matching row the calculation stops with code 21, showing the fin
					// distance in millimetres rounded to four decimals; with several matches only
					// the first row is read.
					if (foundRows.Length == 0)
						throw new CalterexException(Language.Message.AirPressureDropForFinDistance, new List<string>() { Math.Round(coil.finDistance*1000, 4).ToString() }, 21);

					air.pressureDropReynoldsPower = Convert.ToDouble(foundRows[0]["Power"]);
					air.pressureDropWetPower = Convert.ToDouble(foundRows[0]["WetPower"]);
					air.pressureDropReynoldsConstant = Convert.ToDouble(foundRows[0]["FactorH"]);

					// Every type other than cooler keeps the FactorH constant; only coolers
					// replace it with FactorC.
					if (coil.type == defs.CoilType.Cooler) air.pressureDropReynoldsConstant = Convert.ToDouble(foundRows[0]["FactorC"]);
				}

				// The key is stored and the factors are copied to AirDatabaseCache, so the next
				// call with the same geometry ID, fin distance and coil type skips the query. With
				// IsSBS, the values stored are whatever air already held.
				AirPressureDropCacheGeometryID = coil.geometryID;
				AirPressureDropCacheFinDistance = coil.finDistance;
				AirPressureDropCacheCoilType = coil.type;
				AirDatabaseCache.pressureDropReynoldsPower = air.pressureDropReynoldsPower;
				AirDatabaseCache.pressureDropWetPower = air.pressureDropWetPower;
				AirDatabaseCache.pressureDropReynoldsConstant = air.pressureDropReynoldsConstant;
			}
			else
			{
				// Cache hit: the factors from the last lookup are reused without querying the
				// table.
				air.pressureDropReynoldsPower = AirDatabaseCache.pressureDropReynoldsPower;
				air.pressureDropWetPower = AirDatabaseCache.pressureDropWetPower;
				air.pressureDropReynoldsConstant = AirDatabaseCache.pressureDropReynoldsConstant;

			}

			#endregion

			#region factorResistencecaC

			// Heat-transfer and resistance-correction factors have their own cache, keyed only on
			// geometry ID and coil type.
			if (AirResistanceCacheGeometryID != coil.geometryID ||
				AirResistanceCacheCoilType != coil.type)
			{
				DataRow[] foundRowsH = null;

				// Condensers skip the heat-transfer table because their coefficients are fixed
				// below, so foundRowsH stays null and is not read for them.
				if (coil.type != defs.CoilType.Condenser)
				{
					foundRowsH = ds.Tables[dsIndexes.tbl_FactorHeatTransfer].Select("HeatTransferCoefficientID=" + coil.heatTransferCoefficientID.ToString(CultureInfo.InvariantCulture));
					if (foundRowsH.Length < 1)
					{
						throw new CalterexException(Language.Message.GeometryNotSupported, 11);
					}
				}

				// Update properties
				if (coil.type == defs.CoilType.Heater)
				{
					// Each coil type reads its own dry, partial and fully-wet columns; -1 marks a
					// regime for which that type has no coefficient.
					air.resistanceDryCoefficient = Convert.ToDouble(foundRowsH[0]["HDF"]);
					air.resistancePartialCoefficient = -1;
					air.resistanceFullyWetCoefficient = -1;
				}
				else if (coil.type == defs.CoilType.Cooler)
				{
					air.resistanceDryCoefficient = Convert.ToDouble(foundRowsH[0]["CDF"]);
					air.resistancePartialCoefficient = Convert.ToDouble(foundRowsH[0]["CPF"]);
					air.resistanceFullyWetCoefficient = Convert.ToDouble(foundRowsH[0]["CWF"]);
				}
				else if (coil.type == defs.CoilType.Evaporator)
				{
					air.resistanceDryCoefficient = Convert.ToDouble(foundRowsH[0]["EDF"]);
					air.resistancePartialCoefficient = Convert.ToDouble(foundRowsH[0]["EPF"]);
					air.resistanceFullyWetCoefficient = Convert.ToDouble(foundRowsH[0]["EWF"]);
				}
				else if (coil.type == defs.CoilType.Condenser)
				{
					// Condenser and steam coil use neutral coefficients of 1 instead of table
					// values; the condenser has no partial or wet regime.
					air.resistanceDryCoefficient = 1;
					air.resistancePartialCoefficient = -1;
					air.resistanceFullyWetCoefficient = -1;
				}
				else if (coil.type == defs.CoilType.SteamCoil)
				{
					air.resistanceDryCoefficient = 1;
					air.resistancePartialCoefficient = 1;
					air.resistanceFullyWetCoefficient = 1;
				}

				// The correction A, B and C comes from a per-type table keyed on geometry ID.
				// Evaporators have no such lookup, so their A, B and C keep what air already
				// holds.
				if (coil.type == defs.CoilType.Heater || coil.type == defs.CoilType.SteamCoil)
				{
					DataRow[] foundRowsCorrection = ds.Tables[dsIndexes.tbl_FactorAirResistanceHeater].Select("GeometryID=" + coil.geometryID.ToString(CultureInfo.InvariantCulture));

					if (foundRowsCorrection.Length < 1) throw new CalterexException(Language.Message.GeometryNotSupportedForHeaters, 11);

					air.resistanceCorrectionA = Convert.ToDouble(foundRowsCorrection[0]["A"]);
					air.resistanceCorrectionB = Convert.ToDouble(foundRowsCorrection[0]["B"]);
					air.resistanceCorrectionC = Convert.ToDouble(foundRowsCorrection[0]["C"]);
				}
				else if (coil.type == defs.CoilType.Cooler)
				{
					DataRow[] foundRowsCorrection = ds.Tables[dsIndexes.tbl_FactorAirResistanceCooler].Select("GeometryID=" + coil.geometryID.ToString(CultureInfo.InvariantCulture));

					if (foundRowsCorrection.Length < 1) throw new CalterexException(Language.Message.GeometryNotSupportedForCoolers, 11);

					air.resistanceCorrectionA = Convert.ToDouble(foundRowsCorrection[0]["A"]);
					air.resistanceCorrectionB = Convert.ToDouble(foundRowsCorrection[0]["B"]);
					air.resistanceCorrectionC = Convert.ToDouble(foundRowsCorrection[0]["C"]);
				}
				else if (coil.type == defs.CoilType.Condenser)
				{
					DataRow[] foundRowsCorrection = ds.Tables[dsIndexes.tbl_FactorAirResistanceCond].Select("GeometryID=" + coil.geometryID.ToString(CultureInfo.InvariantCulture));

					if (foundRowsCorrection.Length < 1) throw new CalterexException(Language.Message.GeometryNotSupportedForCondensers, 11);

					air.resistanceCorrectionA = Convert.ToDouble(foundRowsCorrection[0]["A"]);
					air.resistanceCorrectionB = Convert.ToDouble(foundRowsCorrection[0]["B"]);
					air.resistanceCorrectionC = Convert.ToDouble(foundRowsCorrection[0]["C"]);
				}

				// The key and all six values are stored, so a repeat call with the same geometry
				// and type reuses them.
				AirResistanceCacheGeometryID = coil.geometryID;
				AirResistanceCacheCoilType = coil.type;

				AirDatabaseCache.resistanceDryCoefficient = air.resistanceDryCoefficient;
				AirDatabaseCache.resistancePartialCoefficient = air.resistancePartialCoefficient;
				AirDatabaseCache.resistanceFullyWetCoefficient = air.resistanceFullyWetCoefficient;
				AirDatabaseCache.resistanceCorrectionA = air.resistanceCorrectionA;
				AirDatabaseCache.resistanceCorrectionB = air.resistanceCorrectionB;
				AirDatabaseCache.resistanceCorrectionC = air.resistanceCorrectionC;
			}
			else
			{
				air.resistanceDryCoefficient = AirDatabaseCache.resistanceDryCoefficient;
				air.resistancePartialCoefficient = AirDatabaseCache.resistancePartialCoefficient;
				air.resistanceFullyWetCoefficient = AirDatabaseCache.resistanceFullyWetCoefficient;
				air.resistanceCorrectionA = AirDatabaseCache.resistanceCorrectionA;
				air.resistanceCorrectionB = AirDatabaseCache.resistanceCorrectionB;
				air.resistanceCorrectionC = AirDatabaseCache.resistanceCorrectionC;
			}

			#endregion
		}

		/// <summary>
		/// Outlet-side counterpart of the inlet calculation. It reads air.o.T, air.o.phi and
		/// air.o.w together with the inlet flow, so DetermineAirProperties must have run and those
		/// outlet fields must be set first.
		/// </summary>
		void FinalizeAirProperties(defs.Air air, defs.Coil coil)
		{
			// Outlet humidity and density/
			// ---------------------------
			air.o.Pws = AirCalculations.Pws(air.o.T_K);
			air.o.Pw = AirCalculations.Pw(air.o.Pws, air.o.phi);

			double rho;
			double mu;
			double cp;
			double k;
			double Pr;
		  
			// Outlet properties are taken at the outlet temperature and at the dry-air partial
			// pressure.
			AirRefProp(RefPropCacheAirOutlet, air.o.T_K, air.Patmosphere - air.o.Pw, out rho, out mu, out cp, out k, out Pr);

			air.o.rho = rho;
			air.o.mu = mu;
			air.o.Cp = cp;
			air.o.k = k;
			air.o.Pr = Pr;
			air.o.rhoMixture = 28.96 * air.Patmosphere / 8314.41 / air.o.T_K * (air.o.w + 1) /
						(1 + air.o.w * 28.96 / 18.02); // density of wet air

			// The moist-air mass entering, vf times mixture density, minus the water removed, mf
			// times the drop in moisture content, is what leaves. Dividing by the outlet mixture
			// density gives the outlet volumetric flow; with equal inlet and outlet w the second
			// term is zero.
			double vf_tmp = air.i.vf * air.i.rhoMixture - air.mf * (air.i.w - air.o.w);
			air.o.vf = vf_tmp / air.o.rhoMixture;
			air.o.v = air.o.vf * (1 / coil.faceAreaTotal);
			return;
		}

		/// <summary>
		/// Air-side pressure drop. The result uses the database constant and exponents set by
		/// DetermineAirProperties, plus an extra wet factor when moisture content falls across the
		/// coil.
		/// </summary>
		double AirdP(defs.Air air, defs.Coil coil)
		{
			// Temperature, pressures and properties for calculation
			// -----------------------------------------------------

			// Mean temperature of air
			double mu;
			double rho;
			double cp;
			double k;
			double Pr;
			// Mean properties are taken at the average of inlet and outlet kelvin temperatures and
			// at full atmospheric pressure. mu feeds Dh, the Reynolds-type divisor raised to
			// pressureDropReynoldsPower in both returns, and rho feeds the velocity V.
			AirRefProp(RefPropCacheAirMean, (air.i.T_K + air.o.T_K) / 2, air.Patmosphere, out rho, out mu, out cp, out k, out Pr);

			// Reynolds number on the hydraulic diameter
			double Dh = coil.tubeDiameterHydraulicAirSide * (air.mf / (coil.faceAreaMinimal) / mu);

			// Air Velocity
			double V = air.mf / rho / coil.faceAreaMinimal;

			// Equivalent diameter
			double D_equiv = Power(4.0 * coil.XT * coil.XL / pi, 0.5);

			// Calculated Fin Length
			double LengthTotalFin = coil.finCount * (D_equiv - coil.tubeDiameterExternal);

			// Calculate Fin Circumference
			double FinCircumference = 2.0 * (coil.length - coil.finCount * coil.finThickness);

			// ---------------------------------------------------------------

			double ff = 1;

			double dP;
			double dP_tube;
			double dP_fin;

			if (coil.tubePattern == defs.TubePattern.staggered && coil.finPattern == defs.FinPattern.flat)
			{
				// Source : 
				// Fundamentals of heat and mass transfer 5th Edition 
				// Incropera,Frank p.g 437 Eqn. (7.59), (7.60)  ISBN 0-471-38650-2

				double ff_reversedS = (air.mf / coil.faceAreaMinimal);
				// Tube pitches are made dimensionless by the outer tube diameter, as the tube-bank
				// fits take them.
				double XT_nd = coil.XT / coil.tubeDiameterExternal;
				double XL_nd = coil.XL / coil.tubeDiameterExternal;

				double Re_CF = ff_reversedS * coil.tubeDiameterHydraulicAirSide / air.i.mu;
				double alpha_C = 2.5 + 1.2 / Power(XT_nd - 0.85, 1.08) + 0.4 * Power(XL_nd / XT_nd - 1, 3) - 0.01 * Power(XT_nd / XL_nd - 1, 3);

				// Reynolds number rescaled from the hydraulic diameter to the outer tube diameter.
				double Re_TT = Re_CF * (coil.tubeDiameterExternal / coil.tubeDiameterHydraulicAirSide);
				double alpha_T1 = (280 * pi * (0.75 + Power(Power(XL_nd, 0.5) - 0.6, 2)) ) / (Power(XT_nd, 1.6) * (4 * XT_nd * XL_nd - pi));
				double fT = alpha_T1 / Re_TT;
				double fC = alpha_C / Power(Re_TT, 0.25) + 1 / Power(XT_nd, 2) * (1 / coil.rowCount - 0.1);
				// The exponential blends the laminar term fT with the turbulent term fC; at Re_TT
				// = 800 the blend weight is 1 - e^-1, about 0.63.
				double ff_av = fT + fC * (1 - Math.Exp(-(Re_TT + 200) / 1000));

				double Re = Re_CF;

				// Source : 
				// "An expert system of heat transfer surface of the air-conditioning and 
				// refrigeration industry" Revision 2
				// page 9 points 16-24

				// Hydraulic diameter of the fin channel
				double dr = 2.0 * (coil.XT - coil.tubeDiameterExternal) * (coil.finDistance - coil.finThickness) /
						 (coil.XT - coil.tubeDiameterExternal + (coil.finDistance - coil.finThickness));

				double MH = Power(37500 / Re, 16);
				double MF = Power(7 / Re, 0.9) + 0.27 * (Power(10, -3) * 0.078 / dr);
				double ML = Power(2.457 * ln(1 / MF), 16);
				double Re_c = 8 * Power(Power(8 / Re_TT, 12) + 1 / Power(ML + MH, 1.5), 0.08333333333333333);
				double C = 0.25 + 2 / Power(3, 0.5) * (coil.XL * Re_c / dr);

				// Both terms scale the dynamic pressure rho V^2 / 2, with inlet density, by the
				// row count.
				dP_fin = C * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);
				dP_tube = ff_av * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);

				dP = dP_fin + dP_tube;
			}

			if (coil.tubePattern == defs.TubePattern.inline && coil.finPattern == defs.FinPattern.flat)
			{
				// Source : 
				// Fundamentals of heat and mass transfer 5th Edition 
				// Incropera,Frank p.g 437 Eqn. (7.59), (7.60)  ISBN 0-471-38650-2

				double ff_reversedS = (air.mf / coil.faceAreaMinimal);
				double Re = ff_reversedS * coil.tubeDiameterHydraulicAirSide / air.i.mu;

				// These two fits give ff = fL / fT1 = 0.2037 * Re^0.146, which scales the final
				// correlation; at Re = 1000 that is about 0.558, while every other pattern leaves
				// ff at 1.
				double fL = 0.07 * Power(Re, -0.177); //Well within the range of application
				double fT1 = 0.3437 * Power(Re, -0.323); //Well within the range of application

				ff = fL / fT1;

				// Source : 
				// "An expert system of heat transfer surface of the air-conditioning and 
				// refrigeration industry" Revision 2
				// page 9 points 16-24
				// Revision 2 of this report gives the combined solution to the Colburn j method.
				// pressure drop for in-line tubes including the fin distance ad fin thickness.
				// This is based upon a constant shell heat transfer coeffiecient on the tubes.

				// Calculate constants for "tubes in inline pattern"
				double XT_nd = coil.XT / coil.tubeDiameterExternal;
				double XL_nd = coil.XL / coil.tubeDiameterExternal;

				// Dimensionless value depending on XT_nd XL_nd
				double Re_TT = Re * (coil.tubeDiameterExternal / coil.tubeDiameterHydraulicAirSide);

				double alpha_T1 = (280 * pi * (0.75 + Power(Power(XL_nd, 0.5) - 0.6, 2))) / (Power(XT_nd, 1.6) * (4 * XT_nd * XL_nd - pi));
				double fT = alpha_T1 / Re_TT;
				double fC1 = 0.22 + 1.2 * (Power(1 - 0.94 / XL_nd, 0.6) / Power(XT_nd - 0.85, 1.3)) * Power(10, 0.47 * (XL_nd / XT_nd - 1.5));
				double ff_th = 0.03 * (XT_nd - 1) * (XL_nd - 1) + fC1;
				double fC = ff_th / Power(Re_TT, 0.1 * (XL_nd / XT_nd)) + 1 / Power(XT_nd, 2) * (1 / coil.rowCount - 0.1);
				// Here the blend weight uses Re rather than Re_TT: 1 - exp(-(Re + 1000) / 2000).
				double ff_av = fT + fC * (1 - Math.Exp(-(Re + 1000) / 2000));

				double dP_tube_inline = ff_av * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);

				// Dimensionless value depending on XT_nd XL_nd
				double alpha_C = 2.5 + 1.2 / Power(XT_nd - 0.85, 1.08) + 0.4 * Power((XL_nd / XT_nd - 1), 3) - 0.01 * Power((XT_nd / XL_nd - 1), 3);

				// fC is recomputed with the staggered-bank constant alpha_C, and dP_tube takes
				// this second average.
				fC = alpha_C / Power(Re_TT, 0.25) + 1 / Power((XT_nd), 2) * (1 / (coil.rowCount) - 0.1);
				double ff_av2 = fT + fC * (1 - Math.Exp(-(Re_TT + 200) / 1000));

				double ff_x = ff_av2 / ff_av;

				dP_tube = ff_av2 * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);

				double dr = 2.0 * (coil.XT - coil.tubeDiameterExternal) * (coil.finDistance - coil.finThickness) /
						 (coil.XT - coil.tubeDiameterExternal + (coil.finDistance - coil.finThickness));
				double tube_ratio2 = (coil.finDistance - coil.finThickness) / (coil.XT - coil.tubeDiameterExternal);
				double kexp = 0.84 + 0.66 * Math.Exp(-tube_ratio2 / 0.33);

				double MH = Power(37500 / Re, 16);
				double MF = Power(7 / Re, 0.9) + 0.27 * (Power(10, -3) * 0.078 / dr);
				double ML = Power(2.457 * ln(1 / MF), 16);
				double Re_c = 8 * Power(Power(8 / Re, 12) + 1 / Power(ML + MH, 1.5), 0.08333333333333333);

				double dP_fin_index = Re_c * coil.XL / dr + 0.25;
				double Cfin = 0.25 + 2 / Power(3, 0.5) * (coil.XL * Re_c / dr);
				double dP_fin_index2 = dP_fin_index * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);
				double Re_fin = ff_reversedS * coil.XT / mu;
				double ff_fin_and_tubes2 = 1.7 * Power(Re_fin, -0.5);

				dP_fin = Cfin * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);
				double dP_tube2 = ff_av * coil.rowCount * air.i.rho * (Power(V, 2) / 2.0);
				double dP_total2 = dP_fin_index2 + dP_tube_inline;

				dP = dP_fin + dP_tube;
			}

			// A drop in moisture content across the coil selects the wet form: the dry expression
			// times 1 + 82 (v^2 / (9.81 depth))^0.25 (w_in - w_out)^wetPower, divided by the
			// Reynolds term.
			if (air.i.w > air.o.w)
			{
				dP = ff * Power(((coil.XL - coil.tubeDiameterExternal) / coil.tubeDiameterExternal), 0.14) * 
					Power((coil.tubeDiameterExternal / (coil.XT - coil.tubeDiameterExternal)), 0.1) * 
					Power((LengthTotalFin / FinCircumference), coil.finFactor) * 
					3.96 * air.pressureDropReynoldsConstant * rho * Power(V, 2) * 
					coil.rowCount;
				
				// Above 20 the wet term is also scaled by a quadratic in x = 20 / T; it is about
				// 0.996 at x = 1 and about 0.529 at T = 40, where x = 0.5.
				if (air.i.T > 20.0)
					return dP * (1 + 82 * Power((Power(air.i.v, 2) / (coil.depth * 9.81)), 0.25) * (-1.5275 * (20 / air.i.T) * (20 / air.i.T) + 3.2237 * (20 / air.i.T) - 0.7005) * Power((air.i.w - air.o.w), air.pressureDropWetPower)) / Power(Dh, air.pressureDropReynoldsPower);
				else
					return dP * (1 + 82 * Power((Power(air.i.v, 2) / (coil.depth * 9.81)), 0.25) * Power((air.i.w - air.o.w), air.pressureDropWetPower)) / Power(Dh, air.pressureDropReynoldsPower);
			}

			// Dry form: ff times the pitch-ratio powers, (fin length / fin
			// circumference)^finFactor, 3.96 times the database constant, rho V^2 and the row
			// count, all over Dh^pressureDropReynoldsPower. Fin length is finCount times (sqrt(4
			// XT XL / pi) minus the outer diameter).
			return (ff * Power(((coil.XL - coil.tubeDiameterExternal) / coil.tubeDiameterExternal), 0.14) * 
				Power((coil.tubeDiameterExternal / (coil.XT - coil.tubeDiameterExternal)), 0.1) * 
				Power((LengthTotalFin / FinCircumference), coil.finFactor) * 
				3.96 * air.pressureDropReynoldsConstant * rho * Power(V, 2) * 
				coil.rowCount / Power(Dh, air.pressureDropReynoldsPower));
		}

		/// <summary>
		/// Uses the coil's own row count, so the stored fin and tube areas apply.
		/// </summary>
		double AirResistance(defs.Condensation Condensation, defs.Air air, defs.Coil coil)
		{
			return AirResistance(Condensation, air, coil, coil.rowCount);
		}
		
		/// <summary>
		/// Air-side thermal resistance for one condensation regime and row count. A Colburn
		/// j-factor gives the heat transfer coefficient, the velocity correction scales it, and fin
		/// efficiency weights the surface areas.
		/// </summary>
		double AirResistance(defs.Condensation Condensation, defs.Air air, defs.Coil coil, double rowCount)
		{
			// Mass velocity through the minimal free area, used both in the Reynolds number and in
			// the coefficient.
			double Vg = (air.mf / coil.faceAreaMinimal);

			// Calculation of Nusselt number and Reynolds number taken into account inside
			// the loop to take into account varations in rows calculations

			// Nie in the Incropera Book........ page 449..for inline tube designs..
			double Re_tube = Vg * coil.tubeDiameterExternal / air.i.mu;

			// Up until 1999 this was Nie = Me
			// This has now been modified to the number in the Incropera Book
			double Nie = Vg * coil.XL / air.i.mu;

			// ** Note ** Use parameters in the wet surface diameter, ignore dry surface diameter
			double Dh = Power(Re_tube, -0.4) * Power(4.0 / pi * (coil.XL / coil.tubeDiameterHydraulicAirSide) * 
				(coil.XT / coil.tubeDiameterExternal) * (coil.faceAreaMinimal / coil.faceAreaTotal), -0.15);
			
			// Velocity correction from the A, B and C set earlier. Most types use a quadratic in
			// face velocity, so A = 0, B = 0.1 and C = 0.8 at 2 m/s give 1.0; condensers use the
			// power law A v^B.
			double nCorr = 0;

			if (coil.type != defs.CoilType.Condenser)
			{
				nCorr = air.resistanceCorrectionA * Power(air.i.v, 2) + air.resistanceCorrectionB * air.i.v + air.resistanceCorrectionC;
			}
			else if (coil.type == defs.CoilType.Condenser)
			{
				nCorr = air.resistanceCorrectionA * Power(air.i.v, air.resistanceCorrectionB);
			}

			// Colburn J-factors
			double jH = 0;

			// Inline tubes use their own fits for dry and fully wet surfaces. Staggered tubes and
			// every partial case share 0.0014 + 0.2618 Dh, scaled by that regime's coefficient;
			// that coefficient is -1 for heaters and condensers outside the dry regime. An
			// unmatched regime leaves jH at 0.
			if (Condensation == defs.Condensation.NoCondensation)
			{
				if (coil.tubePattern == defs.TubePattern.inline)
				{
					double AcAfRatio = coil.faceAreaMinimal / coil.faceAreaTotal;
					jH = 1.201 / Power(ln(Power(Re_tube, AcAfRatio)), 2.921);
				}
				else
				{
					jH = (0.0014 + 0.2618 * Dh) * air.resistanceDryCoefficient;
				}
			}
			else if (Condensation == defs.Condensation.Full)
			{
				if (coil.tubePattern == defs.TubePattern.inline)
				{
					jH = 0.4 * Power(Re_tube, (-0.468 + 0.04076 * rowCount)) * Power(coil.surfaceAreaTotal / coil.tubeSurfaceExternal, 0.159) * Power(rowCount, -1.261);
				}
				else
				{
					jH = (0.0014 + 0.2618 * Dh) * air.resistanceFullyWetCoefficient;
				}
			}
			else if (Condensation == defs.Condensation.Partial)
			{
				jH = (0.0014 + 0.2618 * Dh) * air.resistancePartialCoefficient;
			}

			//surface areas
			// Signifies coil with no macro fins for cases when
			// this function is used in other functions.
			double FinAreaTemp, TubeAreaTemp;
			// A row count different from the coil's recomputes the areas for that many rows. Tube
			// area is pi D times tubes, rows and length; fin area is the side face less the tube
			// holes, times 2 length / finDistance, less the surfaceReserve percentage, so 5 leaves
			// 0.95 of it.
			if (coil.rowCount != rowCount)
			{
				TubeAreaTemp = pi * coil.tubeDiameterExternal * coil.tubeCount * rowCount * coil.length;
				double finOD = coil.XL * rowCount;
				double surfaceAreaSideTemp = ((coil.height) * (finOD) - (pi * Power(coil.tubeDiameterExternal, 2) * coil.tubeCount * rowCount / 4)) * (2 * coil.length / coil.finDistance);
				FinAreaTemp = surfaceAreaSideTemp * (1 - coil.surfaceReserve / 100.0);
			}
			else
			{
				FinAreaTemp = coil.finSurfaceWithoutReserve;
				TubeAreaTemp = coil.tubeSurfaceExternal;
			}

			// s is half the free gap between tubes across the flow and serves as the fin height in
			// the efficiency.
			double s = (coil.XT - coil.tubeDiameterExternal) / 2.0;

			//Harder and Silver fin effeciency eqns from HHH Ref 1st Eqn p144
			double hMixed = jH * Vg * air.i.Cp / Power(air.i.Pr, (2.0 / 3.0)) * nCorr;
			// hMixed follows the Colburn analogy h = j G cp / Pr^(2/3), times the velocity
			// correction; m = sqrt(2 h / (k t)) is the fin parameter.
			double mixed_m = Power(2.0 * hMixed / (coil.finK * coil.finThickness), 0.5);
			double FinEffeciency = Math.Tanh(mixed_m * s) * Math.Cos(0.1 * mixed_m * s) / (mixed_m * s);
			// Area-weighted surface efficiency with tubes counted as fully effective; a dry
			// surface uses the bare fin efficiency instead.
			double FinEfficiencyTemp = (FinAreaTemp * FinEffeciency + TubeAreaTemp) / (FinAreaTemp + TubeAreaTemp);
			double finEff;
			if (Condensation == defs.Condensation.NoCondensation)
				finEff = FinEffeciency;
			else
				finEff = FinEfficiencyTemp;

			// Total areas

			double airSideResistance = 1 / (hMixed * (finEff * FinAreaTemp + TubeAreaTemp));
			// Resistance is 1 / (h (eta A_fin + A_tube)).
			return airSideResistance;
		}

		/// <summary>
		/// Finds, by bracketed linear interpolation, the temperature between the air and fluid
		/// temperatures at which saturated air has the target enthalpy. At each trial temperature,
		/// w comes from Pws at that temperature.
		/// </summary>
		double CalculateTemperatureFromEnthalpy(double Enthalpy, double TemperatureAir, double TemperatureFluid, double AtmosphericPressure)
		{
			// L holds the enthalpy at the upper bound T2 and H1 the enthalpy at the lower bound
			// T1; both are -1 until first set.
			double L = -1;
			double H1 = -1;
			double H2 = -1;

			double T1;
			double T2;

			// Determine the biggest temperature
			if (TemperatureAir < TemperatureFluid)
			{
				T1 = TemperatureAir;
				T2 = TemperatureFluid;
			}
			else
			{
				T2 = TemperatureAir;
				T1 = TemperatureFluid;
			}
			// The first pass evaluates T1 and the second jumps to T2. The target enthalpy must lie
			// between the two endpoint enthalpies, otherwise the search throws code 1012.
			double Actual = T1;

			int Max = 200;
			for (int Current = 0; Current < Max; Current++)
			{
				H2 = AirCalculations.H(Actual, AirCalculations.w(AirCalculations.Pws(Actual), AtmosphericPressure));

				// The exact comparison holds on the first pass because Actual was assigned T1
				// itself. When both temperatures are equal, every pass lands here and the loop
				// ends by returning that temperature, unless its enthalpy is above the target.
				if (Actual == T1)
				{
					if (H2 > Enthalpy)
						throw new CalterexException(Language.Message.SurfaceTempParamOutOfRange, 1012);
					Actual = T2;
					H1 = H2;
				}
				else
				{
					if (Actual == T2)
					{
						if (H2 < Enthalpy)
							throw new CalterexException(Language.Message.SurfaceTempParamOutOfRange, 1012);
					}

					// The bound on the same side of the target as the trial point is replaced, so
					// the root stays bracketed.
					if (H2 < Enthalpy)
					{
						T1 = Actual;
						H1 = H2;
					}
					else if (H2 > Enthalpy)
					{
						T2 = Actual;
						L = H2;
					}
					else
					{
						break;
					}

					// The search has converged once the enthalpy is within 1.0 of the target.
					if (Math.Abs(Enthalpy - H2) < 1.0)
					{
						break;
					}

					// Linear interpolation between the bound enthalpies. With T1 = 20, T2 = 30, H1
					// = 40 and L = 60, a target of 45 gives 30 + 10 * (45 - 60) / 20 = 22.5.
					double Difference = (Enthalpy - H2) / (L - H1);
					Actual = Actual + (T2 - T1) * Difference;

					// After 200 passes without convergence the search gives up with code 1013.
					if (Current == (Max - 1))
						throw new CalterexException(Language.Message.AirConditionsOutOfRange, 1013);
				}
			}

			return Actual;
		}
	}
}
