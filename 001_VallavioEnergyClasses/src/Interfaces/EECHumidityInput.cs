namespace Vallavio.EnergyClasses.Interfaces
{
    /// <summary>
    /// What the summer input InputAirHumidityValue holds. COM clients pass the numbers, so keep
    /// this order.
    /// relative_humidity: percent; absolute_humidity: g/kg dry air; wet_bulb_temperature and
    /// dew_point_temperature: degrees C.
    /// </summary>
    public enum EECHumidityInput
    {
        relative_humidity,
        absolute_humidity,
        wet_bulb_temperature,
        dew_point_temperature
    }
}
