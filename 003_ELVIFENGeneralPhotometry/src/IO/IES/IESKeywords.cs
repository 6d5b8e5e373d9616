/*
 * Defines the vocabulary for IES photometric data: how strongly a header keyword is expected, the
 * set of header keywords, and the luminous opening shapes. Each keyword member carries an
 * attribute with three arguments: its keyword text, its expectation level and a readable
 * description. In every member here the keyword text equals the member name, so either one can
 * stand in for the other.
 */
using System;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Expectation level given as the second attribute argument on each IESKeyword member. The
    /// members take implicit values 0, 1 and 2 in declared order, so reordering them changes those
    /// numbers.
    /// </summary>
    public enum IESKeywordContain
    {
        Required,
        Recommended,
        Optional
    }

    /// <summary>
    /// Of the 20 members, four are Required: TEST, TESTLAB, MANUFAC and ISSUEDATE. All the others
    /// are Optional, and no member uses Recommended.
    /// </summary>
    public enum IESKeyword
    {
        [IESKeyword("TEST", IESKeywordContain.Required, "Test report number")]
        TEST,
        [IESKeyword("TESTLAB", IESKeywordContain.Required, "Photometric testing laboratory")]
        TESTLAB,
        [IESKeyword("TESTDATE", IESKeywordContain.Optional, "Date that the photometric report was generated")]
        TESTDATE,
        /// <summary>
        /// The description defines three mounting distances, D1, D2 and D3, which describe the near
        /// field test geometry.
        /// </summary>
        [IESKeyword("NEARFIELD", IESKeywordContain.Optional, "This indicates that the report was tested using near field photometry. D1 = Distance from photometric center to horizontal surface to which luminaire is mounted. D2 = Distance from photometric center to vertical surface along the 0 degree plane. D3 = Distance from photometric center to vertical surface along the 90 degree plane.")]
        NEARFIELD,
        [IESKeyword("MANUFAC", IESKeywordContain.Required, "Manufacturer of luminaire")]
        MANUFAC,
        [IESKeyword("LUMCAT", IESKeywordContain.Optional, "Luminaire catalog number")]
        LUMCAT,
        [IESKeyword("LUMINAIRE", IESKeywordContain.Optional, "Luminaire catalog description")]
        LUMINAIRE,
        [IESKeyword("LAMPCAT", IESKeywordContain.Optional, "Lamp catalog number")]
        LAMPCAT,
        [IESKeyword("LAMP", IESKeywordContain.Optional, "Lamp description (for example: type, wattage, size, etc.)")]
        LAMP,
        [IESKeyword("BALLAST", IESKeywordContain.Optional, "Ballast description (for example: watts, volts, magnetic or electronic, etc.)")]
        BALLAST,
        [IESKeyword("BALLASTCAT", IESKeywordContain.Optional, "Ballast catalog number")]
        BALLASTCAT,
        [IESKeyword("MAINTCAT", IESKeywordContain.Optional, "A digit (1-6) indicating the IES maintenance category (see reference 1)")]
        MAINTCAT,
        [IESKeyword("DISTRIBUTION", IESKeywordContain.Optional, "General description of the photometric distribution (e.g, Type II, Medium, Direct, SC=1.5)")]
        DISTRIBUTION,
        [IESKeyword("FLASHAREA", IESKeywordContain.Optional, "Light emitting area of the luminaire projected under 76 degrees in square meters. Used in calculation of CIE Discomfort Glare Mark.")]
        FLASHAREA,
        [IESKeyword("COLORCONSTANT", IESKeywordContain.Optional, "Used in calculation of CIE glare control")]
        COLORCONSTANT,
        [IESKeyword("LAMPPOSITION", IESKeywordContain.Optional, "Two angles, separated by a space or comma delimiter, that determine lamp position within the luminaire with respect to the photometric angles(see Annex E).")]
        LAMPPOSITION,
        [IESKeyword("ISSUEDATE", IESKeywordContain.Required, "Date that the manufactuer issued the IESNA LM-63-2002 file")]
        ISSUEDATE,
        [IESKeyword("OTHER", IESKeywordContain.Optional, "Other information about this file")]
        OTHER,
        [IESKeyword("SEARCH", IESKeywordContain.Optional, "User created search string")]
        SEARCH,
        /// <summary>
        /// Per its description, MORE carries no meaning of its own and continues whichever keyword
        /// came before it, so keyword order matters.
        /// </summary>
        [IESKeyword("MORE", IESKeywordContain.Optional, "More information tied to previous keyword")]
        MORE
    }

    /// <summary>
    /// Shapes take implicit values 0 through 14 in declared order, so inserting or moving a member
    /// shifts the integer of every shape after it.
    /// </summary>
    public enum LuminousOpening
    {
        Point,
        Rectangular,
        RectangularwithLuminousSides,
        Circular,
        Ellipse,
        VerticalCylinder,
        VerticalEllipsoidalCylinder,
        Sphere,
        EllipsoidalSpheroid,
        HorizontalCylinderalongPhotometricHorizontal,
        HorizontalEllipsoidalCylinderAlongPhotometricHorizontal,
        HorizontalCylinderPerpendiculartoPhotometricHorizontal,
        HorizontalEllipsoidalCylinderPerpendiculartoPhotometricHorizontal,
        VerticalCircleFacingPhotometricHorizontal,
        VerticalEllipseFacingPhotometricHorizontal
    }
}
