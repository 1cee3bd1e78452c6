/*
 * Builds the working ProductData for one selection from the caller's SelectionInput. The coil
 * input object is always created and filled. Coil output, price input and price output objects
 * exist only when the variable collection declares variables of the matching categories, so later
 * steps must expect them to be null. The language and coil type are resolved first, because both
 * the coil and price inputs receive the resolved values rather than the raw ones. Coil type
 * detection can throw, which stops the conversion before any field is copied. The error-handling
 * flags on the nested inputs are fixed here rather than taken from the caller.
 */
using System;

using Selleno.LordeRio;

using Calterex.Price;

namespace Calterex.Selection {
    public static partial class Selection {
        private static class InputToProductDataConverter {
            public static ProductData Convert( SelectionInput selectionInput , VariableCollection variableCollection ) {
                // Every nested object is created before any copying, so the price block below can
                // test priceInput for null to know whether pricing applies.
                ProductData product = new ProductData();
                // ---------------------------------------------------
                // Initializing data inputs & outputs
                // ---------------------------------------------------
                product.coilInput = new CoilInputNEW();
                // CO is the array FindVariable searches for the CO category; with no such
                // variables, coilOutput stays null.
                if ( variableCollection.CO.Length > 0 ) product.coilOutput = new CoilOutputNEW();
                // CreateVariable binds MutualInput variables to PriceInput properties as well as
                // coil ones, so either PI or MI variables require a price input.
                if ( variableCollection.PI.Length > 0 || variableCollection.MI.Length > 0 ) product.priceInput = new PriceInput();
                if ( variableCollection.PO.Length > 0 ) product.priceOutput = new PriceOutput();
                // One slot per string input variable; every slot starts null.
                product.stringInputData = new ProductData.StringInputOutputData[ variableCollection.SI.Length ];
                // Separate instances, so the two loop-variable holders never share one object.
                product.loopVariableData = new ProductData.LoopVariables();
                product.loopVariableStringInputData = new ProductData.LoopVariables();
                // ---------------------------------------------------
                // Language ID
                // ---------------------------------------------------
                int languageID = ( selectionInput.LanguageID == 0 ? Language.GetDefaultLanguageID() : selectionInput.LanguageID );
                // ---------------------------------------------------
                // Coil Type
                // ---------------------------------------------------
                int coilType = selectionInput.CoilTypeID;
                // A CoilTypeID of 0 asks for detection. If detection also returns 0, the error is
                // raised as CalterexException number 1000, which ExceptionHandler localizes and
                // reports.
                if ( coilType == 0 ) {
                    coilType = Selection.DetectCoilType( selectionInput , true );
                    if ( coilType == 0 ) throw new CalterexException( Language.Message.UnexpectedCoilTypeNotDetected , 1000 );
                }
                // The resolved type, whether detected or given, is reused for the price input
                // below.
                product.coilInput.CoilType = coilType;
                // ---------------------------------------------------
                // Coil Input
                // ---------------------------------------------------
                product.coilInput.Password = "<COIL_LIBRARY_PASSWORD>";
                // The fields below are copied unchanged; no unit conversion or range check happens
                // here.
                product.coilInput.IsHide = selectionInput.IsHide;

                // NUEVOS DATOS
                product.coilInput.AirReferenceTemperature = selectionInput.AirReferenceTemperature;
                product.coilInput.AirAltitude = selectionInput.AirAltitude;
                product.coilInput.AirAtmosphericPressure = selectionInput.AirAtmosphericPressure;
                product.coilInput.AirDensityInlet = selectionInput.AirDensityInlet;
                product.coilInput.AirFoulingFactor = selectionInput.AirFoulingFactor;
                product.coilInput.AirHumidityInlet = selectionInput.AirHumidityInlet;
                product.coilInput.AirHumidityOutlet = selectionInput.AirHumidityOutlet;
                product.coilInput.AirMassFlowInlet = selectionInput.AirMassFlowInlet;
                product.coilInput.AirReferenceTemperatureWetBulb = selectionInput.AirReferenceTemperatureWetBulb;
                product.coilInput.AirReferenceHumidity = selectionInput.AirReferenceHumidity;
                product.coilInput.AirReferenceTemperature = selectionInput.AirReferenceTemperature; // -------------> REPEATED
                product.coilInput.AirTemperatureInlet = selectionInput.AirTemperatureInlet;
                // The outlet air temperature is copied only when ModeLoad is 1; for any other mode
                // the coil input keeps its default value for it.
                if ( selectionInput.ModeLoad == 1 ) product.coilInput.AirTemperatureOutlet = selectionInput.AirTemperatureOutlet;
                product.coilInput.AirTemperatureWetbulbInlet = selectionInput.AirTemperatureWetbulbInlet;
                product.coilInput.AirVelocity = selectionInput.AirVelocity;
                product.coilInput.AirVolumetricFlowInlet = selectionInput.AirVolumetricFlowInlet;
                // These flags are fixed rather than copied from the caller's ErrorShowDialog and
                // ErrorThrowException, which ExceptionHandler applies on its own.
                product.coilInput.ErrorShowDialog = 0;
                product.coilInput.ErrorThrowException = 1;
                product.coilInput.FldFoulingFactor = selectionInput.FldFoulingFactor;
                product.coilInput.FldID = selectionInput.FldID;
                product.coilInput.FldName = selectionInput.FldName;
                product.coilInput.FldMassFlow = selectionInput.FldMassFlow;
                product.coilInput.FldMixtureRatio = selectionInput.FldMixtureRatio;
                product.coilInput.FldTemperatureCondensation = selectionInput.FldTemperatureCondensation;
                product.coilInput.FldTemperatureEvaporation = selectionInput.FldTemperatureEvaporation;
                product.coilInput.FldTemperatureInlet = selectionInput.FldTemperatureInlet;
                product.coilInput.FldTemperatureOutlet = selectionInput.FldTemperatureOutlet;
                product.coilInput.FldTemperatureSubCooling = selectionInput.FldTemperatureSubCooling;
                product.coilInput.FldTemperatureSuperHeating = selectionInput.FldTemperatureSuperHeating;
                product.coilInput.FldVolumetricFlowInlet = selectionInput.FldVolumetricFlowInlet;
                product.coilInput.ModeAirFlow = selectionInput.ModeAirFlow;
                product.coilInput.ModeAirMoistureInlet = selectionInput.ModeAirMoistureInlet;
                product.coilInput.ModeAirReferenceMassFlow = selectionInput.ModeAirReferenceMassFlow;
                product.coilInput.ModeAtmosphericPressure = selectionInput.ModeAtmosphericPressure;
                product.coilInput.ModeCalculateAirPressureDropDry = selectionInput.ModeCalculateAirPressureDropDry;
                product.coilInput.ModeFluidFlow = selectionInput.ModeFluidFlow;
                product.coilInput.ModeLoad = selectionInput.ModeLoad;
                // Set to 0 here; it is not read from the selection input.
                product.coilInput.ModePassOrCircuit = 0;
                // The resolved ID, so a caller's 0 becomes the default language here and in the
                // price input.
                product.coilInput.LanguageID = languageID;
                // Receives the order count, the same value priceInput.OrderCount gets below.
                product.coilInput.siparismiktari = selectionInput.OrderCount;
                // ---------------------------------------------------
                // Price Input
                // ---------------------------------------------------
                if ( product.priceInput != null ) {
                    // Like the coil input, the price input uses fixed flags, not the caller's.
                    product.priceInput.ErrorShowDialog = 0;
                    product.priceInput.ErrorThrowException = 1;
                    product.priceInput.LanguageID = languageID;
                    product.priceInput.CoilType = coilType;
                    product.priceInput.OptionByPassCount = selectionInput.OptionByPassCount;
                    product.priceInput.OptionDrainPanInstalled = selectionInput.OptionDrainPanInstalled;
                    product.priceInput.OptionDrainPanMaterialID = selectionInput.OptionDrainPanMaterialID;
                    product.priceInput.OptionDrainPanThickness = selectionInput.OptionDrainPanThickness;
                    product.priceInput.OptionManifoldProtectionHeight = selectionInput.OptionManifoldProtectionHeight;
                    product.priceInput.OptionManifoldProtectionInstalled = selectionInput.OptionManifoldProtectionInstalled;
                    product.priceInput.OptionManifoldProtectionMaterialID = selectionInput.OptionManifoldProtectionMaterialID;
                    product.priceInput.OptionManifoldProtectionThickness = selectionInput.OptionManifoldProtectionThickness;
                    product.priceInput.OptionManifoldProtectionWidth = selectionInput.OptionManifoldProtectionWidth;
                    product.priceInput.OptionCurveProtectionPlateHeight = selectionInput.OptionCurveProtectionPlateHeight;
                    product.priceInput.OptionCurveProtectionPlateInstalled = selectionInput.OptionCurveProtectionPlateInstalled;
                    product.priceInput.OptionCurveProtectionPlateMaterialID = selectionInput.OptionCurveProtectionPlateMaterialID;
                    product.priceInput.OptionCurveProtectionPlateThickness = selectionInput.OptionCurveProtectionPlateThickness;
                    product.priceInput.OptionCurveProtectionPlateWidth = selectionInput.OptionCurveProtectionPlateWidth;
                    product.priceInput.OptionMiddleDrainPanInstalled = selectionInput.OptionMiddleDrainPanInstalled;
                    product.priceInput.OptionMiddleDrainPanMaterialID = selectionInput.OptionMiddleDrainPanMaterialID;
                    product.priceInput.OptionMiddleDrainPanThickness = selectionInput.OptionMiddleDrainPanThickness;
                    // Chained assignment: ManifoldConnectionPipeLength and
                    // ManifoldOutConnectionPipeLength both take ConnectionLength.
                    product.priceInput.ManifoldConnectionPipeLength = product.priceInput.ManifoldOutConnectionPipeLength = selectionInput.ConnectionLength;
                    product.priceInput.OptionDriftEliminatorInstalled = selectionInput.OptionDriftEliminatorInstalled;
                    product.priceInput.OrderCount = selectionInput.OrderCount;
                    product.priceInput.FrameMaterialID = selectionInput.FrameMaterialID;
                    product.priceInput.CoverInstalled = selectionInput.CoverInstalled;
                    product.priceInput.CoverMaterialID = selectionInput.CoverMaterialID;
                    product.priceInput.OptionDrainPlugInstalled = selectionInput.OptionDrainPlugInstalled;
                    product.priceInput.OptionAirVentsInstalled = selectionInput.OptionAirVentsInstalled;
                }
                // coilOutput and priceOutput may be null here.
                // ProductDataToSelectionProductConverter reads both without a null check, so it
                // needs products whose collection declares CO and PO variables.
                return product;
            }
        }
    }
}
