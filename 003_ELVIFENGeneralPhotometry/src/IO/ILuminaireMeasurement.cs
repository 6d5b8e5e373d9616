/*
 * Holds measurement record details: date, operator, protocol and measurement numbers, temperature,
 * program description, comments, test distance and test head number.
 */
using System;

namespace ELVIFEN.GeneralPhotometry.IO
{
    public interface ILuminaireMeasurement
    {
        #region properties

        System.DateTime Date { get; set; }
        string Operator { get; set; }

        string MeasurementProtocolNumber { get; set; }
        string MeasurementNumber { get; set; }

        double Temperature { get; set; }
        string ProgramDescription { get; set; }
        string Comments { get; set; }
        double TestDistance { get; set; }
        int TestHeadNumber { get; set; }

        #endregion
    }
}
