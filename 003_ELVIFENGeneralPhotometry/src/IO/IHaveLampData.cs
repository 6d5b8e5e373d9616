/*
 * Marks a type that carries an array of LampData entries.
 */
namespace ELVIFEN.GeneralPhotometry.IO
{
    public interface IHaveLampData
    {
        LampData[] Lampdata { get; set; }
    }
}
