using System;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Cryptography;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        #region Heating

        ///<summary>
        ///Outlet temperature of the fluid
        ///</summary>
        private void HeatingFluidOutletTemperature(defs.Air air, defs.Fluid fluid, defs.Coil coil)
        {
            //Calculating the coefficients
            double RAir = AirResistance(defs.Condensation.NoCondensation, air, coil);
            //Rtube * Z is included in the RAir
            double Qmax = air.mf * air.i.Cp * (fluid.i.T - air.i.T);
            double EPS = 0.75;
            double EPSnew = 0;
            double Q = EPS * Qmax;
            bool Cair_greater_Cfluid = false;
            bool changeEPS = false;
            int MaxIt = 100;
            double Ree = 0;
            double RWater = 0;
            double mWater = 0;
            double UA = 0;
            double NTU = 0;
            double Cmin = 0;
            double Cmax = 0;

            for (int i = 0; i < MaxIt; i++)
            {
                mWater = Q / (fluid.i.Cp * (fluid.i.T - fluid.o.T));
                Ree = CalculateFluidReynoldsNumber(mWater, fluid.i.mu, coil);
                RWater = WaterResistance(mWater, Ree, fluid, coil, ref changeEPS);
                UA = CalculateUA(RAir, RWater, coil.tubeResistance);
                CalculateCMinimum(air.mf, air.i.Cp, mWater, fluid.i.Cp, out Cmin, out Cmax);

                if (Cair_greater_Cfluid != (air.mf * air.i.Cp > mWater * fluid.i.Cp))
                {
                    Cair_greater_Cfluid = air.mf * air.i.Cp > mWater * fluid.i.Cp;
                    EPS = 0.75;
                }

                NTU = UA / Cmin;
                EPSnew = CalculateEPS(NTU, Cmax);

                if (Math.Abs((EPSnew - EPS) / EPS * 100) < 0.05)
                {
                    break;
                }

                EPS = EPSnew;
                Q = EPS * Cmin * (fluid.i.T - air.i.T);
                if (i >= MaxIt - 1)
                {
                    throw new CalterexException(Language.Message.HeatersOutRange, 1014);
                }
            }

            coil.Qmax = Qmax;
            coil.Q = Q;
            coil.Qs = coil.Q;
            coil.Ql = 0;
            coil.NTU = NTU;
            coil.Cmin = Cmin;
            coil.Condensation = defs.Condensation.NoCondensation;


            //Finishing calculations
            fluid.mf = Q / (fluid.i.Cp * (fluid.i.T - fluid.o.T));
            fluid.vf = fluid.mf / fluid.i.rho;
            fluid.Re = Ree;
            fluid.o.H = fluid.i.H - coil.Q / fluid.mf;

            air.o.T = air.i.T + coil.Q / (air.mf * air.i.Cp);
            air.o.w = air.i.w;
            air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
            air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
            air.dP = AirdP(air, coil);
            air.o.H = air.i.H + Q / air.mf;

            air.LMTD = ((fluid.i.T - air.o.T) - (fluid.o.T - air.i.T)) / Math.Log((fluid.i.T - air.o.T) / (fluid.o.T - air.i.T));
            
            
            coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD); 
        }

        ///<summary>
        ///Part load calculation
        ///</summary>
        private void PartLoadCalculationsForHeating(defs.Air air, defs.Fluid fluid, defs.Coil coil, defs.PartLoad partload)
        {
            double Q = air.mf * air.i.Cp * (partload.air_o_T - air.i.T);

            if (fluid.CalculationMode == defs.CalculationMode.In_OutTemperature)
            {
                partload.fluid_o_T = fluid.o.T;
                partload.fluid_mf = Q / (fluid.i.Cp * (fluid.i.T - partload.fluid_o_T));
            }
            else
            {
                partload.fluid_mf = fluid.mf;
                partload.fluid_o_T = fluid.i.T - Q / (fluid.i.Cp * partload.fluid_mf);
            }

            //Partload calcs
            double Re_PartLoad = CalculateFluidReynoldsNumber(partload.fluid_mf, fluid.i.mu, coil);  //Reynolds number in the partload
            bool changeEPS2 = false;
            double Rwater_PartLoad = WaterResistance(partload.fluid_mf, Re_PartLoad, fluid, coil, ref changeEPS2);  //Water resistance in the partload

            double Cmin_partload, Cmax_partload;
            CalculateCMinimum(air.mf, air.i.Cp, partload.fluid_mf, fluid.i.Cp, out Cmax_partload, out Cmin_partload);  //Minimum C to determine NTU
            double Cmin, Cmax;
            CalculateCMinimum(air.mf, air.i.Cp, fluid.mf, fluid.i.Cp, out Cmax, out Cmin);  //Minimum C to determine NTU
            double Re = CalculateFluidReynoldsNumber(fluid.mf, fluid.i.mu, coil);  //Reynolds number in the original
            bool changeEPS = false;
            double Rwater = WaterResistance(fluid.mf, Re, fluid, coil, ref changeEPS);  //Water resistance in the original

            double Rair = AirResistance(coil.Condensation, air, coil);  //Air resistance corrected for water condensation

            double UA_PartLoad = CalculateUA(Rair, Rwater_PartLoad, coil.tubeResistance); //UA in the part load

            double EPS_PartLoad = Q / (Cmax * (fluid.i.T - air.i.T));  //EPS in part load
            double NTU_R_PartLoad = CalculateNTU(EPS_PartLoad, Cmin_partload); //NTU_R in part load (NTU/Rmax); Rmax/R is always <=1
            double NTU_Original = coil.NTU;  //NTU in the original coil

            double Spare_Percent = 100 * (1 - NTU_R_PartLoad / NTU_Original);

            partload.surfaceTheoretical = coil.surfaceAreaTotal * (NTU_R_PartLoad / NTU_Original);

            if (partload.surfaceTheoretical <= 0 || EPS_PartLoad <= 0 || partload.air_o_T > air.o.T) //If the theoretical surface is <0 or EPSs are <0, the coil is out of ranges, i.e. the primary is too hot
            {
                partload.air_o_T = -1;
                partload.fluid_mf = -1;
                partload.fluid_v = -1;
                partload.fluid_o_T = -1;
                partload.Q = -1;
                partload.Qs = -1;
                partload.Ql = -1;
                partload.Qspare = -1;
                partload.rowCountTheoretical = -1;
                partload.surfaceSpare = -1;
                partload.surfaceTheoretical = -1;
                partload.GlobalExchangeCoefficient = -1;
                partload.fluid_vf = -1;
                partload.fluid_dP = -1;
                partload.air_o_phi = -1;
                partload.air_o_w = -1;
                partload.air_LMTD = -1; 
            }
            else
            {
                partload.Q = Q;
                partload.Qs = Q;
                partload.Ql = 0;
                partload.Qspare = (coil.Q - Q) / Q * 100;
                partload.rowCountTheoretical = partload.surfaceTheoretical / coil.tubeCount / (coil.XT * coil.XL * 2 * (coil.length / coil.finDistance) + pi * coil.tubeDiameterExternal * coil.length - pi * Power(coil.tubeDiameterExternal, 2) * 2 * (coil.length / coil.finDistance) / 4);
                partload.surfaceSpare = (coil.surfaceAreaTotal - partload.surfaceTheoretical) / partload.surfaceTheoretical * 100;
                partload.fluid_v = partload.fluid_mf / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4) / fluid.i.rho;
                partload.fluid_vf = partload.fluid_mf / fluid.i.rho;     //Volumetric flow of fluid in m3/s
                partload.fluid_dP = dPFluidNonRefrigerants(partload.fluid_mf, fluid, coil, null);
                partload.air_o_phi = AirCalculations.phi1(partload.air_o_T_K, air.o.w, air.Patmosphere);
                partload.air_o_w = air.o.w;
                partload.air_LMTD = ((fluid.i.T - partload.air_o_T) - (partload.fluid_o_T - air.i.T)) / Math.Log((fluid.i.T - partload.air_o_T) / (partload.fluid_o_T - air.i.T));
                partload.GlobalExchangeCoefficient = partload.Q/ (coil.surfaceExchange * partload.air_LMTD);
            }
        }


        #endregion

        #region Database

        private void DatabaseSetTableIndexes()
        {
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                if (ds.Tables[i].TableName == "tbl_FactorAirPressureDrop") { dsIndexes.tbl_FactorAirPressureDrop = i; }
                else if (ds.Tables[i].TableName == "tbl_FactorHeatTransfer") { dsIndexes.tbl_FactorHeatTransfer = i; }
                else if (ds.Tables[i].TableName == "tbl_FactorAirResistanceHeater") { dsIndexes.tbl_FactorAirResistanceHeater = i; }
                else if (ds.Tables[i].TableName == "tbl_FactorAirResistanceCooler") { dsIndexes.tbl_FactorAirResistanceCooler = i; }
                else if (ds.Tables[i].TableName == "tbl_FactorAirResistanceCond") { dsIndexes.tbl_FactorAirResistanceCond = i; }
                else if (ds.Tables[i].TableName == "tbl_FactorCircuitCopper") { dsIndexes.tbl_FactorCircuitCopper = i; }
                else if (ds.Tables[i].TableName == "tbl_FactorCircuitSteel") { dsIndexes.tbl_FactorCircuitSteel = i; }
                else if (ds.Tables[i].TableName == "tbl_Geometry") { dsIndexes.tbl_Geometry = i; }
                else if (ds.Tables[i].TableName == "tbl_EthyleneGlycol") { dsIndexes.tbl_EthyleneGlycol = i; }
                else if (ds.Tables[i].TableName == "tbl_TubeGroovedCond") { dsIndexes.tbl_TubeGroovedCond = i; }
                else if (ds.Tables[i].TableName == "tbl_TubeGroovedEvap") { dsIndexes.tbl_TubeGroovedEvap = i; }
                else if (ds.Tables[i].TableName == "tbl_Corrugation") { dsIndexes.tbl_Corrugation = i; }
            }
        }

        private static MaterialProperties[] DatabaseSetMaterialInformation()
        {
            MaterialProperties[] materialInformation = new MaterialProperties[14];
            materialInformation[1] = new MaterialProperties(204, 2700);           //Aluminium
            materialInformation[2] = new MaterialProperties(381, 8960);           //Copper
            materialInformation[3] = new MaterialProperties(135, 2700);           //SBA 1200 M
            materialInformation[4] = new MaterialProperties(135, 2700);           //SBA 1200 H
            materialInformation[5] = new MaterialProperties(62, 8600);          // Weather proof steel
            materialInformation[6] = new MaterialProperties(15, 8600);          //Stainless steel EN SFS 2568 AISI 304 L
            materialInformation[7] = new MaterialProperties(80, 8600);          //Stainless steel SFS 2565
            materialInformation[8] = new MaterialProperties(21.9, 4506);         //Titanium
            materialInformation[10] = new MaterialProperties(50, 8920);          // Sea Water
            materialInformation[12] = new MaterialProperties(140, 2740);          // Alluminium-SBS
            materialInformation[13] = new MaterialProperties(15, 7900);          //Stainless steel EN 1.4301 (AISI 3030
            return materialInformation;
        }

        private static MaterialProperties[] DatabaseSetMaterialInformationSBS()
        {
            MaterialProperties[] materialInformation = new MaterialProperties[14];
            materialInformation[1] = new MaterialProperties(221.7, 2740);           //Aluminium
            materialInformation[2] = new MaterialProperties(401, 8930);           //Copper
            materialInformation[3] = new MaterialProperties(221.7, 2700);           //SBA 1200 M
            materialInformation[4] = new MaterialProperties(221.7, 2700);           //SBA 1200 H
            materialInformation[5] = new MaterialProperties(62, 8600);          // Weather proof steel
            materialInformation[6] = new MaterialProperties(15, 8600);          //Stainless steel EN SFS 2568 AISI 304 L
            materialInformation[7] = new MaterialProperties(80, 8600);          //Stainless steel SFS 2565
            materialInformation[8] = new MaterialProperties(21.9, 4506);         //Titanium
            materialInformation[10] = new MaterialProperties(50, 8920);          // Sea Water
            materialInformation[12] = new MaterialProperties(140, 2740);          // Alluminium-SBS
            materialInformation[13] = new MaterialProperties(15, 7900);          //Stainless steel EN 1.4301 (AISI 3030
            return materialInformation;
        }

        private void LoadInternalDatabase()
        {
            if (ds == null)
            {
                lock (DatabaseCacheLockObject)
                {
                    if (ds == null)
                    {
                        ds = new DataSet();
                        string ns = this.GetType().Namespace + ".";
                        ds.ReadXml(new StringReader(new StreamReader(Assembly.GetAssembly(this.GetType()).GetManifestResourceStream(ns + "lorderioxml.xml")).ReadToEnd()));
                        DatabaseSetTableIndexes();
                    }
                }
            }
        }

        /// <summary>
        /// Sets a special database for Tallario software.  
        /// </summary>
        /// <param name="DatabaseLocation">Database file location.</param>
        public void LoadSpecialDataBase(string DatabaseLocation)
        {
            if (DatabaseLocation.Equals(""))
            {
                ds = null;
                LoadInternalDatabase();
            }
            else
            {
                FileStream stream = new FileStream(DatabaseLocation, FileMode.Open, FileAccess.Read);
                LoadSpecialDataBase(stream);
                stream.Close();
            }
        }

        /// <summary>
        /// Loads the special database.  
        /// </summary>
        /// <param name="stream">Database stream.</param>
        public void LoadSpecialDataBase(System.IO.Stream stream)
        {
            try
            {
                lock (DatabaseCacheLockObject)
                {
                    if (stream == null)
                    {
                        ds = null;
                        LoadInternalDatabase();
                    }
                    else
                    {
                        ds = new DataSet();
                        ds.ReadXml(new StringReader(DatabaseDecrypt(stream)));
                        DatabaseSetTableIndexes();
                    }
                }
            }
            catch (Exception)
            {
                lock (DatabaseCacheLockObject)
                {
                    ds = null;
                    LoadInternalDatabase();
                }
                throw new Exception("The special database could not be loaded");
            }
        }

        private string DatabaseDecrypt(System.IO.Stream stream)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            //Create a UnicodeEncoder to convert between byte array and string.
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            //Set the secret key for the DES algorithm
            DES.Key = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

            ICryptoTransform desencrypt = DES.CreateDecryptor();

            //Create a CryptoStream on the input stream
            CryptoStream cryptostream = new CryptoStream(stream, desencrypt, CryptoStreamMode.Read);
            //Read the decrypted bytes from the CryptoStream and store them in a sring
            string Output = new StreamReader(cryptostream, new UnicodeEncoding(false, true, false)).ReadToEnd();
            //Remove the UnicodeEncoding stuff from the front of the cleartextstring.
            Output = Output.Remove(0, 38);

            //Add the xml start tag at the beginning of the string
            string str = Output;
            Output = str.Insert(0, "<?xml version=" + '"' + "1.0" + '"' + " standalone=" + '"' + "yes" + '"' + "?>");
            return Output;
        }

        #endregion

        #region License

        private void VerifyLicense()
        {
            #if !NOREG
            try { VerifyLicenseWrappedFunction(); } catch (TypeInitializationException ex) { throw ex.InnerException; }
            #endif
        }

        private void VerifyLicenseWrappedFunction()
        {
            if (!License.Status.Licensed)            
            {
                bool retry;
                string filename;

                lock (LicenseLockObject)
                {
                    retry = true;
                    while (!License.Status.Licensed)
                    {
                        filename = "LordeRioDLL.lic";
                        if (new FileInfo(filename).Exists)
                        {
                            License.Status.LoadLicense(filename);
                        }
                        else
                        {
                            try
                            {
                                System.IO.Stream fileStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Calterex.LordeRio." + filename);
                                int n = (int)fileStream.Length;
                                byte[] stream = new byte[n];
                                fileStream.Read(stream, 0, n);
                                fileStream.Close();
                                License.Status.LoadLicense(stream);
                            }
                            catch { }
                        }

                        if (License.Status.Licensed || !retry)
                        {
                            break;
                        }
                        retry = false;
                    }
                    if (!License.Status.Licensed) throw new CalterexException(Language.Message.LordeRioDLLexpired, 1012);
                }
            }
        }

        /// <summary>
        /// Obtains the DLL license expire date. For example, to calculate OEM expire date.
        /// </summary>
        /// <returns>Returns the expire date as a Data System object.</returns>
        public DateTime GetExpireDate()
        {
            try { return License.Status.Expiration_Date; }
            catch { return System.DateTime.Now; }
        }

        private int VerifyPassword(String Password)
        {
            //Create a UnicodeEncoder to convert between byte array and string.
            UnicodeEncoding ByteConverter = new UnicodeEncoding();

            byte[] hashPwd = ByteConverter.GetBytes(Password);
            SHA256Managed sha256 = new SHA256Managed();
            byte[] buffer = sha256.ComputeHash(hashPwd);

            string result = "";
            foreach (Byte bytes in buffer)
            {
                result += string.Format("{0:x2}", bytes);
            }

            int CustomerID = -1;

            if (result == "a5a285849ab33e5d7ac822f5d6df85b811b9d7a5dabeb08ab1815a8a89fbb813") CustomerID = 1;
            else if (result == "870b0b0a4454862c11c03e7f7906b410380072d0d5845ebf44c633c17a6c78af") CustomerID = 2;
            else if (result == "170341f1bb5fd689bd469794040733ed90e26bc4836a92ba06d622ed9da2ab6f") CustomerID = 3;
            else if (result == "69310b0fc78acd7e36f24c22096523c0031cc09d50eb7c033e4bbb4ff5b37d51") CustomerID = 4;
            else if (result == "d530c7bc98c1879dd56f63f1e513ee910cf57102709e6a5cf1e3407836be98ac") CustomerID = 5;
            else if (result == "4295b99334e0f14440823b8ce527724eeee8748de832497f33fe0da06bbfbaf8") CustomerID = 6;
            else if (result == "c837ca066368fa9fe75999182b56bf2bc62a644963017f2e806f15dacd1ec20e") CustomerID = 7;
            else if (result == "7def69a2d775a7c389b1f5fddaadf7ae9cf55e21b9e44fac3080f21178cc3352") CustomerID = 8;


            else if (result == "10bbf061b937370849f004606973f344a9e640f76693d0e3721aa74ec8282ba7") CustomerID = 1000;
            else if (result == "6627cbe2def99f06eff2930c0727167982aabb9c3bad5754f0028d716968ba27") CustomerID = 1001;
            else if (result == "93f29c062f7c876e943b5639218db534fdc35fed6c20f7b1499cdb615b2c663f") CustomerID = 1002;
            else if (result == "5ffdc6d462731dc2466960d2d8bd6d4ec636ef5e34e8a7ca05a37d70c3ba05bd") CustomerID = 1003;
            else if (result == "221df3016eda0f5c3c10ffc7fd067763d2b25ece0de116486853255b9d3f9e69") CustomerID = 1004;
            else if (result == "745b4660168998411f58abe1bf38a3878fd6a16e8661c65f85326e2dc3b22cc0") CustomerID = 1005;
            else if (result == "24cd60b9869cb24977f6ca451c2e9ce5b69340f283cf9d1334bac50c62f06be9") CustomerID = 1006;
            else if (result == "1f21f678a81fbac15870fa4f1d03f17c4630a016dd3b4c8f6e2c46ce86a09408") CustomerID = 1007;
            else if (result == "73181409ed89014b554c80572570e5743386068533eeae9d92af1aab1016ee3d") CustomerID = 1008;
            else if (result == "0c7f3d623abf065d340fd33d8140d742e578da2669564a694c2690dff57251b5") CustomerID = 1009;
            else if (result == "b2501eeda63c10802c0b6011f0e359133e23074f106fb58f8d208530005a6db3") CustomerID = 1010;
            else if (result == "e0c5666cf167d660d64a52fb3426519fa678e08d046b72cf726e24cc6d07f6f9") CustomerID = 1011;
            else if (result == "136575c49cf481eec8bf5e9d10575e7e78e610b88eaccca30c191483b89dd14b") CustomerID = 1012;
            else if (result == "1bd55c9c0b9062df0519ae2e1840b2cf0e07553fe4e1bf6da4b0c7fb18b05ece") CustomerID = 1013;
            else if (result == "0afdfad12ca05257605619c37c0385888a54c42dcbb06da0bf231cca053f95bc") CustomerID = 1014;
            else if (result == "87c28c9cc5fb37ec2191bd621c219ecd19a459aa53388c09ecd0b04cfdaaf8b1") CustomerID = 1015;
            else if (result == "02b951b5e856115e18401b5c5035a577d9d76534e37a6db584c98611a3d6f2d4") CustomerID = 1016;
            else if (result == "1f84d6b74d5dbe55236ced5f873942aff04aec45c913a1257197689f5f3b1c50") CustomerID = 1017;
            else if (result == "1a07805c770f749d7898b963b942899681bd42be3f250a25c86cb3b350881dcb") CustomerID = 1018;
            else if (result == "ca4cfc5ff160ef46b17c3869d6c9d02aa1d2f29f3e2ba8510cd9a430a70f45ba") CustomerID = 1019;
            else if (result == "124d2a646dc9590dfdf51f7fbc24e91c2bd6e145a9e9af9e6fa4147e639cf656") CustomerID = 1020;
            else if (result == "cbef144458a4498d4e50c903e34248b66d64a3c1649d2e849709a6709fc5a901") CustomerID = 1021;
            else if (result == "e46ffa0ffe39b7a64a24e4c161e47472820b08c9c4221ab63678bea1a40f1ae7") CustomerID = 1022;
            else if (result == "45d39729de8b211f1ba69ed71d8892c2d0f736989a50f1265112e3ab4520f8eb") CustomerID = 1023;
            else if (result == "5653e08cdee3078345f7f177af971e4b3bb00cd80875e0eab419ac18ad945ec2") CustomerID = 1024;
            else if (result == "ecc4b4b2d9a7d74432d6e77dc98fa00fcf2f9c1b7e1207d1e96e58ddc2010729") CustomerID = 1025;
            else if (result == "dfd484df02c88b99232c20fe377ac380e9fd79fbeceb3bf1ac1236b6c2a13b4f") CustomerID = 1026;
            else if (result == "c68a296cd6d594e5b6546369b84e3a8d2389d57bbccee27fe39d28a6bb53e55a") CustomerID = 1027;
            else if (result == "a586d7e0057e802e6cb808a1dbef56e593275f2e83ed4e793bac2b06bdfbd339") CustomerID = 1028;
            else if (result == "cb189a49bc43c4968903e0e5da2816f52448e01094ad64b271b11d26bbc39e14") CustomerID = 1029;
            else if (result == "938ec0541f4d44a2276f6bad56ef2482661f97d988aecf204bbadc4ea3fe9fcd") CustomerID = 1030;
            else if (result == "a8abf62bc2fe59d43acbae477ea1a32cccda514e660ecdc17b0dcec02f696871") CustomerID = 1031;
            else if (result == "1f55eebdcca0d83675035f264135994a0aee9dda00da52c7f1dddfeaec42d980") CustomerID = 1032;
            else if (result == "6e8c744dbd0705804379c873fee05d5434ee9b53795555e291e1607bb45907d0") CustomerID = 1033;
            else if (result == "d9f10fbab334bd50e54ddfafb9e11ac443412256a6b870ae7d11abdfb63f7ded") CustomerID = 1034;
            else if (result == "a95e056e308bab46c26bb091a014e1bede1aafb42b2a5247ee6afb9064b91983") CustomerID = 1035;
            else if (result == "7cbfa84172c07235a53b235530bca296c718782a42f9bac160de5c2ecf5f9ab9") CustomerID = 1036;
            else if (result == "91146b51568e820e66fa65e4005f0c334c355848ae4e1e6f1662775d2c616a23") CustomerID = 1037;
            else if (result == "50e9ca09bb6224d7f2154f7560907b3d628cb6f9815c7b6a531cfe5636db71d5") CustomerID = 1038;
            else if (result == "60ebb7d86840aa3eab300e9962c81eff6f20fadcc80d21ecd4b9d34bed9b8db9") CustomerID = 1039;
            else if (result == "fc39b72c8bb9ea0b4071e31134eabf46f424d1617636a598097a4b755033714a") CustomerID = 1040;
            else throw new CalterexException(Language.Message.PasswordIncorrect, 57);


            if (!HardDiskFeedBackFileChecked)
            {
                lock ("HardDiskFeedBackFileChecked")
                {
                    if (!HardDiskFeedBackFileChecked) HardDiskFeedBackFileChecked = true;
                }

                try
                {
                    string filename = @"C:\CalterexDataRequest\LordeRioDLLConfiguration.txt";

                    if (System.IO.File.Exists(filename))
                    {
                        using (StreamWriter outputFile = new StreamWriter(filename, false, System.Text.Encoding.UTF8))
                        {
                            string DateFormat = "yyyy.MM.dd HH:mm:ss";
                            outputFile.WriteLine("Calterex.LordeRio.DLL" + "|" + Assembly.GetAssembly(typeof(Coil)).GetName().Version.ToString() + "|CID=" + CustomerID.ToString() + "|" + DateTime.Now.ToString(DateFormat));
                            outputFile.Close();
                        }
                    }
                }
                catch { }
            }

            return CustomerID;
        }


        #endregion
    }
}
