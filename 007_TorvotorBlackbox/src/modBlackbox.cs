/*
 * Shared state: the price-missing sentinel value and one static price list and one price object
 * per price kind, used by pricing code.
 */
namespace Torvotor.Blackbox
{
    internal sealed class modBlackbox
    {
        public const int MissingPrice = 999999;

        public static PriceList pCurrentList = new PriceList();

        public static PriceAccessory sPriceAccessory = new PriceAccessory();

        public static PriceCasing sPriceCasing = new PriceCasing();

        public static PriceMotor sPriceMotor = new PriceMotor();

        public static PriceRotor sPriceRotor = new PriceRotor();


    }
}
