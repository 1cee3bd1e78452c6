/*
 * Expands products into variants by applying map logic rules. A rule whose condition validates for
 * a product maps values onto it, producing new products, and its dependent rules then run on the
 * product and on each of those new products. Rules in an array run in order, each on the base
 * product and on every variant that earlier rules produced, so variants compound. The originals
 * are always kept alongside the variants.
 */
using System;
using System.Collections.Generic;

namespace Calterex.Selection {
    public static partial class Selection {
        private static class MapLogicParser {
            public static List<ProductData> Parse( MapLogic[] mapLogic, List<ProductData> products ) {
                // A null rule array returns the same list instance, not a copy.
                if ( mapLogic == null ) return products;
                List<ProductData> productsNew = new List<ProductData>();
                for ( int i = 0 , max = products.Count ; i < max ; i++ ) {
                    List<ProductData> newProductsTemp = ParseMultipleMapLogic( mapLogic , products[ i ] );
                    // Each original precedes its own variants in the result.
                    productsNew.Add( products[ i ] );
                    if ( newProductsTemp == null ) continue;
                    productsNew.AddRange( newProductsTemp );
                }
                return productsNew;
            }
            public static List<ProductData> Parse( MapLogic[] mapLogic , ProductData product , bool CopyProduct ) {
                List<ProductData> productsNew = ParseMultipleMapLogic( mapLogic , product );
                if ( productsNew == null ) productsNew = new List<ProductData>();
                // Here the original, or its copy, goes after the variants.
                if ( CopyProduct ) productsNew.Add( product.Copy() );
                else productsNew.Add( product );
                return productsNew;
            }
            private static List<ProductData> ParseMultipleMapLogic( MapLogic[] mapLogic , ProductData product ) {
                if ( mapLogic == null ) return null;
                List<ProductData> productsNew = null;
                for ( int j = 0 , maxJ = mapLogic.Length ; j < maxJ ; j++ ) {
                    // k is fixed when rule j starts, and kStart -1 stands for the base product.
                    // For example, if rule 0 yields 2 variants and rule 1 yields one variant per
                    // product, rule 1 runs on the base and both variants, leaving 2 + 3 = 5
                    // entries. Variants added by rule j itself are not fed back into rule j.
                    for ( int k = ( productsNew == null ? 0 : productsNew.Count ) , kStart = -1 ; kStart < k ; kStart++ ) {
                        List<ProductData> newProductsTemp;
                        if ( kStart == -1 ) {
                            newProductsTemp = ParseSingleMapLogic( mapLogic[ j ] , product );
                        } else {
                            newProductsTemp = ParseSingleMapLogic( mapLogic[ j ] , productsNew[ kStart ] );
                        }
                        if ( newProductsTemp == null ) continue;
                        if ( productsNew == null ) productsNew = new List<ProductData>();
                        productsNew.AddRange( newProductsTemp );
                    }
                }
                // Null when no rule produced a variant.
                return productsNew;
            }
            private static List<ProductData> ParseSingleMapLogic( MapLogic mapLogic , ProductData product ) {
                List<ProductData> productsNew = null;
                if ( LogicExpressionValidator.Validate( mapLogic.logic , product ) ) {
                    if ( mapLogic.variableAndValueExpression != null ) productsNew = ValueExpressionMapper.Map( mapLogic.variableAndValueExpression , product );
                    if ( mapLogic.dependentLogic != null ) {
                        // Same pattern as above: dependent rules run on the product (iStart -1)
                        // and on each mapped variant counted before the loop.
                        for ( int i = productsNew == null ? 0 : productsNew.Count , iStart = -1 ; iStart < i ; iStart++ ) {
                            List<ProductData> newProductsTemp = null;
                            if ( iStart == -1 ) newProductsTemp = ParseMultipleMapLogic( mapLogic.dependentLogic , product );
                            else newProductsTemp = ParseMultipleMapLogic( mapLogic.dependentLogic , productsNew[ iStart ] );
                            if ( newProductsTemp == null ) continue;
                            if ( productsNew == null ) productsNew = new List<ProductData>();
                            productsNew.AddRange( newProductsTemp );
                        }
                    }
                }
                return productsNew;
            }
        }
    }
}
