/*
 * Runs condenser coil rating steps: one updates the guessed air outlet temperature from the
 * surface reserve; the rest return air-side, tube-side single-phase, tube-side two-phase and
 * manifold pressure drops. The zone being rated is not passed in: comparing point[0].air.T with
 * air.o.T (and the last point with air.i.T) picks the superheat, subcooling or two-phase surface
 * share. CondenserFluidSidedPTube stores total.SC.ksimax in subcooled mode, and
 * dPTubeCondenserTwoPhase reads it for plain tubes, so the subcooled call must come first. Several
 * methods also write coil fields: internal diameter, manifold speeds and manifold set count.
 */
using System;
using static Calterex.LordeRio.Coil.defs;
using static Calterex.LordeRio.Coil.Language;
using System.Linq;

namespace Calterex.LordeRio
{
	public partial class Coil : Coil_Interface
	{
		/// <summary>
		/// Moves point[0].air.T toward zero surface reserve. It keeps a [Tmin, Tmax] bracket in
		/// previous, takes a secant or damped step, bisects when the step leaves the bracket, and
		/// mirrors the result into air.o.T.
		/// </summary>
		private void StepByStepCondenserEstimateAirOutletTemperature(int iterationCount, int NrOfIntervals,
		                                                             double surfaceReserve,PointInformation[] point, Air air,
		                                                             Fluid fluid, defs.Coil coil, EstimationInformation previous,
		                                                             TemperatureControl control)
		{
			#region Checking for new limits
			
			// A reserve beyond ±0.05 makes the current guess a new lower (positive) or upper
			// (negative) bound, but only if it lies inside the bracket, so the bracket can only
			// shrink.
			if ( surfaceReserve>0.05 && point[0].air.T<previous.Tmax && point[0].air.T>previous.Tmin )
			{
				previous.Tmin = point[0].air.T;
			}
			else if ( surfaceReserve<-0.05 && point[0].air.T>previous.Tmin && point[0].air.T<previous.Tmax )
			{
				previous.Tmax = point[0].air.T;
			}
			
			#endregion
			
			#region Checked for the Temperature near Theoretical bounds.
			
			bool NearTheoretical=false;
			if(control.CheckForTheoMaxMin){
				// The band near each theoretical limit is 5% of the span; with Min 20 and Max 40
				// the guess is near max above 39 and near min below 21.
				double TheoMaxMinDiff = control.MaxT_Theoretical-control.MinT_Theoretical;
				control.AirOutTempNearTheoMax = point[0].air.T>control.MaxT_Theoretical-(TheoMaxMinDiff)*0.05;
				control.AirOutTempNearTheoMin = point[0].air.T<control.MinT_Theoretical+(TheoMaxMinDiff)*0.05;
				control.PositiveSR = previous.surfaceReserve>0 && surfaceReserve>0;
				control.NegativeSR = previous.surfaceReserve<0 && surfaceReserve<0;
				
				// If the reserve kept its sign over two calls while near a limit, the guess jumps
				// to 0.1 inside that limit. NearTheoretical then skips both the secant step and
				// the bracket clamp.
				if(control.AirOutTempNearTheoMax && control.PositiveSR && control.CheckForTheoMaxMin){
					previous.T = point[0].air.T;
					point[0].air.T = control.MaxT_Theoretical-0.1;
					NearTheoretical = true;
				}
				else if(control.AirOutTempNearTheoMin && control.NegativeSR && control.CheckForTheoMaxMin){
					previous.T = point[0].air.T;
					point[0].air.T = control.MinT_Theoretical+0.1;
					NearTheoretical = true;
				}
			}
			
			#endregion
			
			double tmp_temperature;
			// The secant needs two distinct temperatures; with equal ones the else branch nudges
			// the guess by +0.5 to create a second point.
			if (previous.T!=point[0].air.T && !NearTheoretical ) 
			{
				#region Secant Method
				
				// Inside ±0.1, if temperature and reserve moved the same way, the secant is
				// replaced by a step two thirds of the way toward Tmin (Tmin 30, T 36 gives 34).
				// The abandoned value then becomes a bound by reserve sign.
				if ( (surfaceReserve<=0.1 && surfaceReserve>=-0.1) && ((previous.T>point[0].air.T && previous.surfaceReserve>surfaceReserve) || (previous.T<point[0].air.T && previous.surfaceReserve<surfaceReserve)) )
				{
					tmp_temperature = point[0].air.T;
					point[0].air.T = 1.0/3.0*previous.Tmin+2.0/3.0*point[0].air.T;
					previous.T = tmp_temperature;
					if ( surfaceReserve<0 && tmp_temperature<previous.Tmax)
						previous.Tmax = tmp_temperature;
					else if ( surfaceReserve>0 && tmp_temperature>previous.Tmin )
						previous.Tmin = tmp_temperature;
				}
				else
				{
					double surfaceReserveSubtraction = previous.surfaceReserve - surfaceReserve;
					tmp_temperature = point[0].air.T;
					double temperatureSubtraction = tmp_temperature - previous.T;
					// Linear root of reserve against temperature: prev T 30 with reserve 0.2 and T
					// 35 with reserve −0.1 give 30 + 5/0.3·0.2 = 33.33.
					point[0].air.T = previous.T+temperatureSubtraction/surfaceReserveSubtraction*previous.surfaceReserve;
					previous.T = tmp_temperature;
				}
				
				#endregion
			}
			else if(!NearTheoretical)
			{
				previous.T = point[0].air.T;
				point[0].air.T = point[0].air.T+0.5;
			}
			
			// Any step outside the bracket falls back to its midpoint.
			if ( (point[0].air.T>previous.Tmax || point[0].air.T<previous.Tmin) && !NearTheoretical )
			{
				point[0].air.T = (previous.Tmin+previous.Tmax)/2.0;
			}
			
			// Stored last, because the steps above still need the earlier reserve.
			previous.surfaceReserve = surfaceReserve;
			air.o.T = point[0].air.T;
		}
		
		/// <summary>
		/// For each interval between point i−1 and i, adds a tube-bank drop and a fin-channel drop,
		/// scales the sum by the zone's surface share, and returns the area-weighted mean of
		/// interval dPair.
		/// </summary>
		private double StepByStepCondenserAirSidePressureDrop(int NrOfIntervals, PointInformation[] point,
		                                                       IntervalInformation[] interval,
		                                                       Air air,defs.Coil coil,
		                                                      TotalInformationCondenser total)
		{
			#region Geometry correction coefficients
			
			double diamFac, lengFac, raFac;
			
			CorrugationFactors(coil,out diamFac,out lengFac,out raFac);
			
			#endregion
			
			// Fin thickness plus coating on both faces, taken off the fin pitch to get the open
			// gap.
			double tubeThicknessAndCoatingDifference = coil.finThickness + 2.0 * coil.finCoatingThickness;
			
			// Free-flow fraction, the open share between tubes times the open share between fins:
			// XT 25, diameter 10, pitch 2, thickness 0.2 give 0.6·0.9 = 0.54.
			double dAFront = (coil.XT-coil.tubeDiameterExternal)/coil.XT * ((coil.finDistance-tubeThicknessAndCoatingDifference)/coil.finDistance);
			double ksiT = coil.XT / coil.tubeDiameterExternal;
			double ksiL = coil.XL / coil.tubeDiameterExternal;
			
			double psi=0,psiTube=0,psiFin=0,NuLaminer=0,NuTurbulent=0,TpAir=0;
			
			for (int i = 1; i < NrOfIntervals+1; i++) 
			{
				// Properties use the mean Kelvin temperature of the bounding points, while
				// humidity is the inlet value for every interval.
				double averageOperationTemperature = (point[i].air.T_K+point[i-1].air.T_K) / 2;
				double averageOperationHumidity = air.i.w;
				RefpropInterpolation.Result temp_result = RefpropObject.TemperaturePressure(1,averageOperationTemperature,air.Patmosphere);
				// Moist-air density from the ideal gas law with molar masses 28.96 and 18.02 and
				// gas constant 8314.41; only viscosity comes from the property lookup.
				double density = 28.96*air.Patmosphere/(8314.41*averageOperationTemperature)*((1+averageOperationHumidity)/(1+averageOperationHumidity*28.96/18.02));
				double viscosity=temp_result.mu;
				double mfDry=air.mf*(1+averageOperationHumidity);
				double mvh = mfDry/density;
				double vMax = mvh/coil.faceAreaTotal;
				// Reynolds number on outer tube diameter, with the face velocity divided by the
				// free-flow fraction.
				TpAir=vMax*density*coil.tubeDiameterExternal/(dAFront*viscosity);
				
				if(coil.tubePattern==TubePattern.inline)
				{
					double fca = Power(1-0.94/ksiL,0.6);
					double ficak = Power(ksiT-0.85,1.3);
					double fic = Power(10,0.47*(ksiL/ksiT-1.5));
					psiTube = 280*pi*(0.75+Power(Power(ksiL,0.5)-0.6,2))/(Power(ksiT,1.6)*(4*ksiT*ksiL-pi));
					psiFin = 0.03 * (ksiT-1) * (ksiL-1) + (0.22 + 1.2 * (fca/ficak))*fic;
					NuLaminer = psiTube/TpAir;
					NuTurbulent = psiFin/Power(TpAir,0.1*ksiL/ksiT)+1/(ksiT*ksiT)*(1.0/coil.rowCount-0.1);
					// Laminar and turbulent terms are blended by 1 − exp(−(TpAir+1000)/2000);
					// TpAir 1000 gives about 0.63 of the turbulent term.
					psi = NuLaminer+NuTurbulent*(1-Math.Exp(-(TpAir+1000)/2000));
				}
				else
				{
					psiTube = 280*pi*(0.75+Power(Power(ksiL,0.5)-0.6,2))/(Power(ksiT,1.6)*(4*ksiT*ksiL-pi));
					double fic = 1.2/Power(ksiT-0.85,1.08);
					double ficka = 0.4*Power(ksiL/ksiT-1,3);
					double ficl = 0.01*Power(ksiT/ksiL-1,3);
					psiFin = 2.5+fic+ficka-ficl;
					NuTurbulent = psiFin/Power(TpAir,0.25)+1/(ksiT*ksiT)*(1.0/coil.rowCount-0.1);
					NuLaminer = psiTube/TpAir;
					// The blend uses a shorter scale here: TpAir 800 already gives about 0.63.
					psi = NuLaminer+NuTurbulent*(1-Math.Exp(-(TpAir+200)/1000));
				}

				// Tube-bank drop is psi per row times the dynamic pressure at the free-flow
				// velocity vMax/dAFront.
				interval[i-1].dPAirTube=psi*coil.rowCount*density*Power(vMax,2)/(dAFront*dAFront*2);
				
				// a is the fin-channel length scale, b the fin gap over the tube gap, and m a
				// laminar factor falling from 1.5 at b = 0 toward 0.84.
				double a = 1.8*(coil.finDistance-tubeThicknessAndCoatingDifference)+0.1*coil.tubeDiameterExternal;
				double b = (coil.finDistance-tubeThicknessAndCoatingDifference)/(coil.XT-coil.tubeDiameterExternal);
				double m = 0.84+0.66*Math.Exp(-b/0.33);
				
				double Ob=(vMax*a*density)/(viscosity*dAFront);
				double roughness=Power(10,-3)*0.078;
				double kap1Laminer=m*64/Ob;
				double kap1Turbulent = Power(2*Math.Log10(a/roughness)+1.14,-2.0);
				double kap1 = 0.03;
				double prev_Kap1=0.03;
				// Colebrook–White iteration from 0.03, stopping once a pass changes kap1 by less
				// than 0.001 or after 100 passes.
				for(int k=0;k<100;k++)
				{
					double kap = 2.51 / (Ob * Power(kap1,0.5)) + roughness / (3.71 * a);
					kap1 = Power(-2*Math.Log10(kap),-2);
					if(Math.Abs(prev_Kap1-kap1)<0.001)
					{
						break;
					}
					prev_Kap1=kap1;
				}
				double kap1TransLam=Math.Max(kap1,kap1Laminer);
				// The largest of the Colebrook, laminar m·64/Ob and fully rough values is used, so
				// no flow-regime switch is needed.
				double kap1Max=Math.Max(kap1TransLam,kap1Turbulent);
				
				double psiFins=0;
				if(coil.tubePattern==TubePattern.inline)
				{
					psiFins=0.25+kap1Max*coil.XL/a;
				}
				else
				{
					psiFins=0.25+2/Power(3,0.5)*(coil.XL*kap1Max)/a;
				}
				// Only the fin part is scaled by raFac from CorrugationFactors.
				interval[i-1].dPAirFin=raFac*psiFins*coil.rowCount*density*(Power(vMax,2)/(dAFront*dAFront*2));
				// The following branches scale the drop by one zone share: superheat when
				// point[0].air.T equals air.o.T, else subcooling when the last point equals
				// air.i.T, else two-phase.
				interval[i-1].dPair=interval[i-1].dPAirFin+interval[i-1].dPAirTube;
				// Area correction
				if(point[0].air.T==air.o.T)
					interval[i-1].dPair=interval[i-1].dPair*total.SH.requiredSurface/total.requiredSurface;
				else if (point[NrOfIntervals].air.T==air.i.T)
					interval[i-1].dPair=interval[i-1].dPair*total.SC.requiredSurface/total.requiredSurface;
				else
					interval[i-1].dPair=interval[i-1].dPair*total.TP.requiredSurface/total.requiredSurface;
				interval[i-1].dPAirDry=interval[i-1].dPair;
			}
			
		
			double dPairTemp=0;
			double areaTemp=0;
			for(int j=0;j<NrOfIntervals;j++)
			{
				dPairTemp=dPairTemp+interval[j].dPair*interval[j].area;
				areaTemp=areaTemp+interval[j].area;
			}
			// With no intervals both sums stay 0 and the result is NaN.
			double dPAir=dPairTemp/areaTemp;
			
			return dPAir;
		}
		
		
		/// <summary>
		/// Single-phase tube drop for the superheat zone (point[0].air.T equals air.o.T, properties
		/// at fluid.d.P) or the subcooled zone (properties at fluid.b.P), area-summed and divided
		/// by that zone's required surface.
		/// </summary>
		private double CondenserFluidSidedPTube(int NrOfIntervals, PointInformation[] point,
		                                                    IntervalInformation[] interval,
		                                                    Air air, Fluid fluid,
		                                                      defs.Coil coil,
		                                                    TotalInformationCondenser total)
		{
			total.dPTubeArea=0;
			double dPFluid=0;
			double e=0;
			double psi=0;
			double ReTurb=0;
			double ReLamin=0;
			double ReTransFall=0;
			double psiLamin=0;
			double psiTurb=0;
			double psiTrans=0;
			// Reset here, then set from the first subcooled interval; the plain-tube branch of
			// dPTubeCondenserTwoPhase reads it.
			total.SC.ksimax=0;
			
			for (int i = 1; i < NrOfIntervals+1; i++)
			{
				double TmFluid=(point[i-1].fluid.T_K+point[i].fluid.T_K)/2;
				
				double rho=0; double mu=0;
				RefpropInterpolation.Result temp_result;
				if(point[0].air.T==air.o.T)
				{
					temp_result=RefpropObject.TemperaturePressure(fluid.ID,TmFluid,fluid.d.P);
					rho=temp_result.rho;
					mu=temp_result.mu;
				}
				else
				{

					if(fluid.r.Tsubcooling==0)
					{
						// In subcooled mode, zero subcooling leaves the loop before any interval,
						// so dPTubeArea stays 0.
						break;
					}
					try
					{
						temp_result=RefpropObject.TemperaturePressure(fluid.ID,TmFluid,fluid.b.P);
						rho=temp_result.rho;
						mu=temp_result.mu;

					}
					catch
					{
						// A property lookup failure in subcooled mode is reported as message
						// CondenserOutletInTwoPhase with code 42.
						throw new CalterexException (Message.CondenserOutletInTwoPhase,42);
					}
				}
				
				double density=rho;
				double dynViscosity=mu;
				// fluid.mf divided by density, so u = mfTot/A below is a velocity.
				double mfTot=fluid.mf/density;
				// Written back into coil on every interval.
				coil.tubeDiameterInternal=coil.tubeDiameterExternal-2*coil.tubeThickness;
				double d = coil.tubeDiameterInternal-2*coil.tubeGrooved.grooveHeight;
				double a=0;
				if(d==coil.tubeDiameterInternal)
					a=0;
				else
				{
					// Arc length in millimetres per groove at the mean of the inner and root
					// diameters, halved; 0 for a smooth tube.
					a = (coil.tubeDiameterInternal+d)*1000*(pi/coil.tubeGrooved.grooveCount)/4;
				}
				// Degrees from the cosine; beta·pi/360 below is half the angle in radians.
				double apexAngle = Math.Acos(coil.tubeGrooved.apexCos)*180/pi;
				double beta = apexAngle;
				
				// Condenser geometry ID 1102 fixes the angle at 50 degrees instead of the value
				// from apexCos.
				if (coil.type == CoilType.Condenser && coil.geometryID == 1102)
				{
					beta = 50;
				}
				// Circle area in mm² at the mean diameter (Di+d)/2.
				double Ainternal = Power(1000,2)*Power(coil.tubeDiameterInternal+d,2)*pi/16;
				double AternaciveAr = (2*coil.tubeGrooved.grooveHeight*1000/Math.Cos(beta*pi/360)+ a- coil.tubeGrooved.grooveHeight*1000*Math.Tan(beta*pi/360))*coil.tubeGrooved.grooveCount;
				double AreaWet=0;
				
				if(coil.tubeDiameterInternal==d)
					AreaWet=pi*coil.tubeDiameterInternal;
				else
				
					AreaWet=AternaciveAr+coil.tubeGrooved.grooveCount*(a-coil.tubeGrooved.grooveHeight*1000*Math.Tan(beta*pi/360));
				
				// Hydraulic diameter 4A/P in metres; smooth tubes override it with the inner
				// diameter.
				double dh = 4*Ainternal/AreaWet/1000; 
				if(coil.tubeGrooved.grooveHeight==0)
					dh=coil.tubeDiameterInternal;
				double A=coil.circuitCount*Ainternal/Power(10,6);
				double u=mfTot/A;
				double Re=u*dh*density/dynViscosity;
				// Roughness in metres is chosen by material ID; other IDs keep the earlier value
				// of e.
				if(coil.tubeMaterialID==2)
				{
					e=0.0015*Power(10,-3);
				}
				if(coil.tubeMaterialID==1)
				{
					e=0.04*Power(10,-3);
				}
				if(coil.tubeMaterialID==6)
				{
					e=0.08*Power(10,-3);
				}
				if(!(coil.tubeGrooved.grooveHeight==0))
				{
					double Elem = coil.tubeGrooved.helix;
					double kHelix=Elem;
					// Grooves add grooveHeight·sin⁴(helix): 0.15 mm at 18° adds about 1.4 µm.
					e=e+coil.tubeGrooved.grooveHeight*1000*Power(Math.Sin(kHelix*pi/180),4)/1000;
				}
				// Despite the Re prefix these are friction factors: laminar 64/Re, Blasius and a
				// transition fit.
				ReLamin=64/Re;
				ReTurb=0.3164/Power(Re,0.25);
				ReTransFall=0.0054+0.3964/Power(Re,0.3);
				double u0=0.03;
				double u1=0.03;
				psiLamin=0.03;
				psiTrans=0.03;
				// Fixed-point iteration of 1/√λ = 2·log10(Re√λ) − 0.8, with the same 0.001 stop
				// and 100-pass cap as the Colebrook loop below.
				for (int j = 0; j < 100; j++) {
					double w_x=2*Math.Log10(Re*Power(psiLamin,0.5))-0.8;
					psiLamin=Power(1/w_x,2);
					if(Math.Abs(u0-psiLamin)<0.001)
					{
						break;
					}
					u0=psiLamin;
				}
				
				psiTurb=1/Power(2*Math.Log10(dh/e)+1.14,2);

				for (int j = 0; j < 100; j++) {
					double w_x=2.51/(Re*Power(psiTrans,0.5))+e/(3.71*dh);
					psiTrans = Power(-2*Math.Log10(w_x),-2);
					if(Math.Abs(u1-psiTrans)<0.001)
						break;
					u1=psiTrans;
				}
				
				// The largest of six friction estimates is used.
				psi=Math.Max(ReLamin,ReTurb);
				psi=Math.Max(psi,ReTransFall);
				psi=Math.Max(psi,psiLamin);
				psi=Math.Max(psi,psiTurb);
				psi=Math.Max(psi,psiTrans);
				double psiK=0;
				if(point[0].air.T==air.o.T)
				{
					// passCount·(λL/dh + 1) + 5, scaled by the zone share: 4 passes, λ 0.03, L 1
					// m, dh 0.008 m give 24 before scaling.
					psiK=(coil.passCount*(psi*coil.length/dh+1)+5)*(total.SH.requiredSurface/total.requiredSurface);
				}
				else
				{
					if(i==1)
						total.SC.ksimax=psi;
					psiK=(coil.passCount*(psi*coil.length/dh+1)+5)*(total.SC.requiredSurface/total.requiredSurface);
				}
				// Each interval's drop is the total loss coefficient times ρu²/2.
				interval[i-1].dPTube=psiK*density*u*u*0.5;
				total.dPTubeArea=total.dPTubeArea+interval[i-1].dPTube*interval[i-1].area;
			}
			
			if(point[0].air.T==air.o.T)
			{
				dPFluid=total.dPTubeArea/total.SH.requiredSurface;
			}
			else
			{
				dPFluid=total.dPTubeArea/total.SC.requiredSurface;
			}
			return dPFluid;
		}
		
		/// <summary>
		/// One drop for the whole two-phase zone, at a fixed quality X = 0.5, scaled by the
		/// two-phase surface share.
		/// </summary>
		private double dPTubeCondenserTwoPhase(int NrOfIntervals,Fluid fluid,
		                                                       Air air,PointInformation[] point2P,
		                                                       IntervalInformation[] interval2P,
		                                                       defs.Coil coil,TotalInformationCondenser total)
		{
			double dPFluid=0;
			double X=0.5;
			double Apse_SC=total.TP.requiredSurface/total.requiredSurface;
			
			// Same groove geometry as the single-phase method, again writing the internal diameter
			// into coil.
			coil.tubeDiameterInternal=coil.tubeDiameterExternal-2*coil.tubeThickness;
			double d = coil.tubeDiameterInternal-2*coil.tubeGrooved.grooveHeight;
			double a=0;;
			if(d==coil.tubeDiameterInternal)
				a=0;
			else
			{
				a = (coil.tubeDiameterInternal+d)*1000*(pi/coil.tubeGrooved.grooveCount)/4;
			}
			double apexAngle = Math.Acos(coil.tubeGrooved.apexCos)*180/pi;
			double beta = apexAngle;
			double Ainternal = Power(1000,2)*Power(coil.tubeDiameterInternal+d,2)*pi/16;
			double AternaciveAr = (2*coil.tubeGrooved.grooveHeight*1000/Math.Cos(beta*pi/360)+ a- coil.tubeGrooved.grooveHeight*1000*Math.Tan(beta*pi/360))*coil.tubeGrooved.grooveCount;
			double AreaWet=0;
			
			if(coil.tubeDiameterInternal==d)
				AreaWet=pi*coil.tubeDiameterInternal;
			else
				AreaWet=AternaciveAr+coil.tubeGrooved.grooveCount*(a-coil.tubeGrooved.grooveHeight*1000*Math.Tan(beta*pi/360));
			
			double dh = 4*Ainternal/AreaWet/1000;//(m)
			if(coil.tubeGrooved.grooveHeight==0)
				dh=coil.tubeDiameterInternal;
			double A=coil.circuitCount*Ainternal/Power(10,6);
			
			// Mass flux, since fluid.mf is not divided by density here.
			double u=fluid.mf/A;
			
			if (coil.tubeIsGrooved)
			{
					
				double H = 1-2*coil.tubeGrooved.grooveHeight*coil.tubeGrooved.grooveCount*coil.tubeGrooved.tubeThickness/(pi*Power(coil.tubeDiameterInternal,2)*coil.tubeGrooved.helixCos);
				
				double Cv = u*coil.tubeDiameterInternal/fluid.b.mu;
				
				double CF = 0.046*Power(Cv,-0.2)*Power(H,-0.5)*Power(2*coil.tubeGrooved.helixSecant,1.1)*Power(coil.tubeDiameterInternal/dh,-1);
				
				double d2pI = 2*CF*Power(u,2)*Power(1-X,2)*coil.length*coil.passCount*Apse_SC/(fluid.b.rho*coil.tubeDiameterInternal);
				
				// Lockhart–Martinelli parameter; at X = 0.5 the quality factor is 1.
				double XTT = Power((1-X)/X,0.9)*Power(fluid.d.rho/fluid.b.rho,0.5)*Power(fluid.b.mu/fluid.d.mu,0.1);
				
				double Psi = 1.376+7.242/Power(XTT,1.655);
				
				// Two-phase multiplier Psi applied to the friction drop d2pI built from the (1−X)
				// share of the mass flux.
				dPFluid = Psi*d2pI;
				
			}
			else // plain tube
			{
				double mu = fluid.b.mu/fluid.d.mu;
				double psi=fluid.b.rho/fluid.d.rho;
				double X2 = mu*Math.Pow(u,0.5)/(62*Math.Pow(fluid.b.mu,0.16666666666666666)*Math.Pow(9.81,0.16666666666666666)*Math.Pow(fluid.b.rho,0.33333333333333331)*Math.Pow(psi,0.1));
				double E = 0;
				// Ten midpoint qualities 0.05…0.95, each weighted 0.1, so E averages Psi over
				// quality; rounding stops float drift from adding a step.
				for (double cv = 0.05; cv < 0.96; cv=Math.Round(cv+0.1,2))
				{
					double Psi = 0.1*Math.Pow(Math.Pow(cv,0.7368421052631579)+X2*Math.Pow(cv,0.7368421052631579)*Math.Pow(1-cv,0.5),2.375);
					E += Psi;
				}
				// Reuses the single-phase coefficient form with the stored ksimax; if it is still
				// 0, only the +1 per pass and +5 remain.
				double ksimax=(coil.passCount*(total.SC.ksimax*coil.length/dh+1)+5)*(total.TP.requiredSurface/total.requiredSurface);
				// Friction term plus an acceleration term from the change in specific volume
				// between fluid.b and fluid.d.
				double p1 = ksimax*E*u*u/(2*fluid.d.rho)+u*u*(1/fluid.b.rho-1/fluid.d.rho);
				dPFluid = p1;
			}
			return dPFluid;
		}
		
		/// <summary>
		/// Sums inlet and outlet manifold drops, each from a max-of-estimates friction factor at
		/// that manifold's diameter with fluid.i or fluid.o properties.
		/// </summary>
		private double StepByStepCondenserFluidSidedPManifold(int NrOfIntervals,Fluid fluid, defs.Coil coil)
		{
			double dPFluid;
			double pTubeInlet=0;
			double pTubeOutlet=0;
			double mfTot=fluid.mf;
			
			double e=0;
			if(coil.tubeMaterialID==2)
			{
				e=0.0015*Power(10,-3);
			}
			if(coil.tubeMaterialID==1)
			{
				e=0.04*Power(10,-3);
			}
			if(coil.tubeMaterialID==6)
			{
				e=0.08*Power(10,-3);
			}
			
			// Velocity 4ṁ/(ρπD²), stored on coil.
			coil.manifoldInletFluidSpeed=4*mfTot/(fluid.i.rho*coil.manifoldInletInnerDiameter*coil.manifoldInletInnerDiameter*pi);
			double Re=coil.manifoldInletFluidSpeed*coil.manifoldInletInnerDiameter*fluid.i.rho/fluid.i.mu;
				
			double ReLamin=64/Re;
			double ReTurb=0.3164/Power(Re,0.25);
			double ReTransFall=0.0054+0.3964/Power(Re,0.3);
			double u0=0.03;
			double u1=0.03;
			double psiLamin=0.03;
			double psiTrans=0.03;
			double psiK=0;
			for (int j = 0; j < 100; j++) {
				double w_x=2*Math.Log10(Re*Power(psiLamin,0.5));
				psiLamin=Power(1/w_x,2);
				if(Math.Abs(u0-psiLamin)<0.001)
				{
					break;
				}
				u0=psiLamin;
			}
			double psiTurb=1/Power(2*Math.Log10(coil.manifoldInletInnerDiameter/e)+1.14,2);
			for (int j = 0; j < 100; j++) {
				double w_x=2.51/(Re*Power(psiTrans,0.5))+e/(3.71*coil.manifoldInletInnerDiameter);
				psiTrans = Power(-2*Math.Log10(w_x),-2);
				if(Math.Abs(u1-psiTrans)<0.001)
					break;
				u1=psiTrans;
			}
			psiK=Math.Max(ReLamin,ReTurb);
			psiK=Math.Max(psiK,ReTransFall);
			psiK=Math.Max(psiK,psiLamin);
			psiK=Math.Max(psiK,psiTurb);
			psiK=Math.Max(psiK,psiTrans);
			// Forced to 1, so the length term is height + 0.2.
			coil.manifoldSetCount=1;
			double AmountOfTubesPerManifold = coil.height/coil.manifoldSetCount+0.2;
			// Height 0.5, λ 0.03 and diameter 0.02 give 0.7·0.03/0.02 + 3 = 4.05.
			psiK=(AmountOfTubesPerManifold*psiK/coil.manifoldInletInnerDiameter+3);
			pTubeInlet=psiK*fluid.i.rho*coil.manifoldInletFluidSpeed*coil.manifoldInletFluidSpeed/2;
			
			//Outlet
			coil.manifoldOutletFluidSpeed=4*mfTot/(fluid.o.rho*coil.manifoldOutletInnerDiameter*coil.manifoldOutletInnerDiameter*pi);
			Re=coil.manifoldOutletFluidSpeed*coil.manifoldOutletInnerDiameter*fluid.o.rho/fluid.o.mu;
			
			ReLamin=64/Re;
			ReTurb=0.3164/Power(Re,0.25);
			ReTransFall=0.0054+0.3964/Power(Re,0.3);
			u0=0.03;
			u1=0.03;
			psiLamin=0.03;
			psiTrans=0.03;
			for (int j = 0; j < 100; j++) {
				double w_x=2*Math.Log10(Re*Power(psiLamin,0.5));
				psiLamin=Power(1/w_x,2);
				if(Math.Abs(u0-psiLamin)<0.001)
				{
					break;
				}
				u0=psiLamin;
			}
			psiTurb=1/Power(2*Math.Log10(coil.manifoldOutletInnerDiameter/e)+1.14,2);
			for (int j = 0; j < 100; j++) {
				double w_x=2.51/(Re*Power(psiTrans,0.5))+e/(3.71*coil.manifoldOutletInnerDiameter);
				psiTrans = Power(-2*Math.Log10(w_x),-2);
				if(Math.Abs(u1-psiTrans)<0.001)
					break;
				u1=psiTrans;
			}
			psiK=Math.Max(ReLamin,ReTurb);
			psiK=Math.Max(psiK,ReTransFall);
			psiK=Math.Max(psiK,psiLamin);
			psiK=Math.Max(psiK,psiTurb);
			psiK=Math.Max(psiK,psiTrans);
			psiK=(AmountOfTubesPerManifold*psiK/coil.manifoldOutletInnerDiameter+3);
			pTubeOutlet=psiK*fluid.o.rho*coil.manifoldOutletFluidSpeed*coil.manifoldOutletFluidSpeed/2;
			
			dPFluid=pTubeInlet+pTubeOutlet;
			return dPFluid;
		}
	}
}
