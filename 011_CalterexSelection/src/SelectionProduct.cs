/*
 * Holds the result of one product selection: coil and price inputs and outputs, two names,
 * free-form output and four numbers. Each value sits behind a get/set property over a private
 * field with no checks, so callers can fill and read it in any order.
 */
using System.Reflection;
using System.Collections.Generic;
using Selleno.LordeRio;
using Calterex.Price;

namespace Calterex.Selection
{
    [Obfuscation(Exclude = true)]
    public class SelectionProduct
    {
        /// <summary>
        /// Each backing field keeps its default until its property is set, because nothing here
        /// initializes or checks it.
        /// </summary>
        private CoilInputNEW coilInput_F;
        private CoilOutputNEW coilOutput_F;
        private PriceInput priceInput_F;
        private PriceOutput priceOutput_F;
        private string productName_F;
        private string productNameCalterex_F;
        private string customStringOutput_F;
        /// <summary>
        /// Starts as null, so callers must assign a dictionary before reading entries through
        /// CustomOutput.
        /// </summary>
        private Dictionary<string, string> customOutput_F;
        /// <summary>
        /// These doubles default to 0, so an unset value reads as 0 and looks the same as a real
        /// zero.
        /// </summary>
        private double price_F;
        private double capacity_F;
        private double exchangeSurface_F;
        private double weight_F;


        public CoilInputNEW coilInput
        {
            get { return coilInput_F; }
            set { coilInput_F = value; }
        }

        public CoilOutputNEW coilOutput
        {
            get { return coilOutput_F; }
            set { coilOutput_F = value; }
        }

        public PriceInput priceInput
        {
            get { return priceInput_F; }
            set { priceInput_F = value; }
        }

        public PriceOutput priceOutput
        {
            get { return priceOutput_F; }
            set { priceOutput_F = value; }
        }

        public string ProductName
        {
            get { return productName_F; }
            set { productName_F = value; }
        }

        public string ProductNameCalterex
        {
            // имя продукта, как принято у нас
            get { return productNameCalterex_F; }
            set { productNameCalterex_F = value; }
        }

        /// <summary>
        /// Kept apart from CustomOutput, and nothing here keeps the two in step.
        /// </summary>
        public string CustomStringOutput
        {
            get { return customStringOutput_F; }
            set { customStringOutput_F = value; }
        }

        /// <summary>
        /// The setter keeps the caller's dictionary reference, so later changes made by either side
        /// are seen by both.
        /// </summary>
        public Dictionary<string, string> CustomOutput
        {
            get { return customOutput_F; }
            set { customOutput_F = value; }
        }

        public double Price
        {
            get { return price_F; }
            set { price_F = value; }
        }

        public double Capacity
        {
            get { return capacity_F; }
            set { capacity_F = value; }
        }

        public double ExchangeSurface
        {
            get { return exchangeSurface_F; }
            set { exchangeSurface_F = value; }
        }

        public double Weight
        {
            get { return weight_F; }
            set { weight_F = value; }
        }
    }
}
