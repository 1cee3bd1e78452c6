/*
 * Turns an exception from a selection run into an error number and description on the output. It
 * can show them in a message box, and then either rethrows a plain Exception carrying the
 * description or returns. The selected products are cleared first in every case, and a missing
 * input always ends in a throw.
 */
using System;
using System.Collections.Generic;

namespace Calterex.Selection {
    public static partial class Selection {
        private static class ExceptionHandler {
            public static void Handle( Exception exception , SelectionInput selectionInput , SelectionOutput selectionOutput , SelectionData selectionData ) {
                // Lets the assignments below run when no output object was supplied.
                if ( selectionOutput == null ) selectionOutput = new SelectionOutput();
                selectionOutput.SelectedProducts = null;
                // Exact type match: subclasses of CalterexException fall to the generic branch and
                // lose localization and their error number.
                if ( exception.GetType() == typeof( CalterexException ) ) {
                    CalterexException calterexException = ( ( CalterexException )exception );
                    // 0 is reserved as no error, so a CalterexException without a number is
                    // reported as 1000.
                    selectionOutput.ErrorNumber = calterexException.ErrorNumber == 0 ? 1000 : calterexException.ErrorNumber;
                    // Without an input, language 0 is passed to the message lookup.
                    int languageID = ( selectionInput == null ? 0 : selectionInput.LanguageID );
                    string message = Language.GetMessage( calterexException.MessageValue , languageID );
                    if ( calterexException.MessageValues != null ) {
                        List<string> list = calterexException.MessageValues;
                        for ( int i = 0 ; i < list.Count ; i++ ) {
                            // Placeholders are one-based: with MessageValues ["5","10"], the text
                            // "%1 of %2" becomes "5 of 10".
                            message = message.Replace( "%" + ( i + 1 ).ToString() , list[ i ].ToString() );
                        }
                    }
                    selectionOutput.ErrorDescription = message;
                } else {
                    selectionOutput.ErrorNumber = 1000;
                    selectionOutput.ErrorDescription = exception.Message;
                }
                if ( selectionInput != null ) {
                    if ( selectionInput.ErrorShowDialog == 1 )
                        System.Windows.Forms.MessageBox.Show( selectionOutput.ErrorDescription , "Calterex.Selection.dll " + GetVersion().ToString() );
                    // An ErrorThrowException of 0 rethrows after the optional dialog; any other
                    // value returns with the output filled in.
                    if ( selectionInput.ErrorThrowException == 0 )
                        throw new Exception( selectionOutput.ErrorDescription );
                } else {
                    throw new Exception( selectionOutput.ErrorDescription );
                }
            }
        }
    }
}
