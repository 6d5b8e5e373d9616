using System.Runtime.InteropServices;

namespace SYREREX
{
    #region IAngleList
    /// <summary>
    /// The AngleList interface provides the techniques to manage an angle list.
    /// </summary>
    [Guid(GUIDs.COM_IAngleList), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAngleList
    {
        #region Prop : Count
        /// <summary>
        /// Indicates the total number of angles within the angle list.
        /// </summary>
        [DispId(10)]int Count{get;}
        #endregion

        #region Prop : Min
        /// <summary>
        /// Indicates the least angle within the angle list.
        /// </summary>
        [DispId(20)]double Min{get;}
        #endregion

        #region Prop : Max
        /// <summary>
        /// Indicates the largest angle within the angle list.
        /// </summary>
        [DispId(30)]double Max{get;}
        #endregion

        #region Prop : Mean
        /// <summary>
        /// Indicates the arithmetic mean of all angles within the angle list.
        /// <see cref="SYREREX.IAngleList"/>
        /// </summary>
        [DispId(40)]double Mean{get;}	
        #endregion

        #region Prop : Equidistant
        /// <summary>
        /// Indicates if the angle list is gapless with the same stepsize (=equidistant).
        /// </summary>
        [DispId(50)]bool Equidistant{get;}
        #endregion

        #region Prop : StepSize
        /// <summary>
        /// Indicates that stepsize of the angle list if it has one.
        /// </summary>
        [DispId(60)]double StepSize{get;}
        #endregion

        #region Prop : AngleArray
        /// <summary>
        /// Represents the angles of the angle list as an array.
        /// </summary>
        [DispId(70)]double[] AngleArray{get;}
        #endregion
    }
    #endregion
}
