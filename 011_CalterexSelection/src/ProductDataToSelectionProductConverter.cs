/*
 * Flattens a finished ProductData into the SelectionProduct returned to callers. It takes the
 * headline figures from the outputs, copies of the four input and output objects, the product name
 * from the SO.ProductCode string output, and the custom string outputs.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Calterex.Selection {
    public static partial class Selection {
        private static class ProductDataToSelectionProductConverter {
            public static SelectionProduct Convert( ProductData product , VariableCollection variableCollection ) {
                SelectionProduct selectionProduct = new SelectionProduct();
                selectionProduct.Capacity = product.coilOutput.Capacity;
                selectionProduct.ExchangeSurface = product.coilOutput.ExchangeSurface;
                selectionProduct.Price = product.priceOutput.Price;
                selectionProduct.Weight = product.priceOutput.Weight;
                selectionProduct.coilInput = product.coilInput.Copy();
                // The password is blanked on the object placed in the result.
                selectionProduct.coilInput.Password = "";
                selectionProduct.priceInput = product.priceInput.Copy();
                selectionProduct.coilOutput = product.coilOutput.Copy();
                selectionProduct.priceOutput = product.priceOutput.Copy();
                // FindVariable throws if no string output is named ProductCode, ignoring case; its
                // index picks the matching stringOutputData slot.
                selectionProduct.ProductName = product.stringOutputData[ VariableManager.FindVariable( "SO.ProductCode" , variableCollection ).index ].stringValue;
                selectionProduct.ProductNameCalterex = product.coilOutput.CoilCode;
                Dictionary<string , string> customStringOutput = null;
                // Returns one string and fills the dictionary through the out parameter; both end
                // up on the result.
                selectionProduct.CustomStringOutput = StringOutputStringConverter.Convert( product , variableCollection , out customStringOutput );
                selectionProduct.CustomOutput = customStringOutput;
                return selectionProduct;
            }
        }
    }
}
