namespace ELVIFEN.GeneralPhotometry.IO
{
    /// <summary>
    /// Electrical operating data of the measured luminaire.
    /// </summary>
    public interface IElectricalData
    {        
        #region properties
        double Frequency { get; set; }
        double Current { get; set; }
        /// <summary>
        /// volts as deviceind
        /// </summary>
        double Voltage { get; set; }
        /// <summary>
        /// watts as Voltage x Current
        /// </summary>
        double ComplexPower { get; set; }        
        double RealPower { get; set; }
        double ReactivePower { get; set; }
        double PowerFactor { get; set; }

        #endregion  
    }
}
