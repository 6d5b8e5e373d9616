/*
 * Reversible substitution over bytes 32..127, keyed by the ELVIFENBerlin constant and done in a
 * chosen codepage, ISO-8859-2 by default. TextToRa shifts each such byte by the key byte at the
 * same position modulo key length, plus that position and 1, wrapping within 96 values. TextFromRa
 * undoes this with the same key and codepage. Bytes below 32 or from 128 up pass through unchanged
 * in both directions, so the two calls must use the same codepage to round-trip.
 */
using System.Text;

namespace ZALDEDEX.Limes
{
	/// <summary>
	/// A class to encrypt and decrypt strings
	/// </summary>
	public class UDB
	{ 
		/// <summary>
		/// Its bytes are taken in the caller's codepage and cycled over the text.
		/// </summary>
		private const string ELVIFENBerlin = "CIPHER_KEY_PLACEHOLDER";
		//start of field definitions
		private const string UDBFD_Systems				= "D000000000";
		private const string UDBFD_System				= "D000000001";
		private const string UDBFD_Type					= "D000000002";
		private const string UDBFD_DevType				= "D000000003";
		private const string UDBFD_TypeNumber			= "D000000004";
		private const string UDBFD_Name					= "D000000005";
		private const string UDBFD_Description			= "D000000006";
		private const string UDBFD_Version				= "D000000007";
		private const string UDBFD_Exists				= "D000000008";
		private const string UDBFD_Avail				= "D000000009";
		private const string UDBFD_Active				= "D000000010";
		private const string UDBFD_Icon					= "D000000011";
		private const string UDBFD_Bitmap				= "D000000012";

		private const string UDBFA_ApplicationInfo		= "A000000000";
		private const string UDBFA_ApplicApplication	= "A000000001";
		private const string UDBFA_ApplicDescription	= "A000000002";
		private const string UDBFA_ApplicAbout1			= "A000000003";
		private const string UDBFA_ApplicAbout2			= "A000000004";
		private const string UDBFA_ApplicIcon			= "A000000005";
		private const string UDBFA_ApplicBitmap			= "A000000006";
		private const string UDBFA_DefaultApplication	= "A000000007";

		private const string UDBFF_FileFormatInfo		= "F000000000";
		private const string UDBFF_Name					= "F000000001";
		private const string UDBFF_ReadEnabled			= "F000000002";
		private const string UDBFF_WriteEnabled			= "F000000003";

		private const string UDBFG_GraphicInfo			= "G000000000";
		private const string UDBFG_Diagram				= "G000000001";
		private const string UDBFG_Enabled				= "G000000002";

		private const string UDBFH_DataBaseInfo			= "H000000000";
		private const string UDBFH_Name					= "H000000001";
		private const string UDBFH_Enabled				= "H000000002";

		private const string UDBFI_TablesInfo			= "I000000000";
		private const string UDBFI_Table				= "I000000001";
		private const string UDBFI_Info					= "I000000002";

		private const string UDBFJ_SpecialFunctionsInfo	= "J000000000";
		private const string UDBFJ_Table				= "J000000001";
		private const string UDBFJ_Enabled				= "J000000002";

		private const string UDBFU_UserInfo				= "U000000000";
		private const string UDBFU_User					= "U000000001";
		private const string UDBFU_UserName				= "U000000002";
		private const string UDBFU_UserDepartment		= "U000000003";
		private const string UDBFU_UserCompany			= "U000000004";
		private const string UDBFU_UserAddress			= "U000000005";
		private const string UDBFU_UserPassWord			= "U000000006";

		private const string UDBFK_KeyInfo				= "K000000000";
		private const string UDBFK_nonsens1				= "K000000001";
		private const string UDBFK_nonsens2				= "K000000002";
		private const string UDBFK_nonsens3				= "K000000003";
		private const string UDBFK_nonsens4				= "K000000004";
		private const string UDBFK_nonsens5				= "K000000005";
		private const string UDBFK_nonsens6				= "K000000006";
		private const string UDBFK_Key					= "K000000007";
		private const string UDBFK_nonsens8				= "K000000008";
		private const string UDBFK_nonsens9				= "K000000009";

		private const string UDBFC_Configurations		= "C000000000";
		private const string UDBFC_Configuration		= "C000000001";
		private const string UDBFC_DefaultApplication	= "C000000002";

		private const string UDBFO_OperatorInfo			= "O000000000";
		private const string UDBFO_OperatorName			= "O000000001";
		private const string UDBFO_OperatorDepartment	= "O000000002";
		private const string UDBFO_OperatorPassword		= "O000000003";
		private const string UDBFO_OperatorLevel		= "O000000004";
		private const string UDBFO_OperatorAvail		= "O000000005";

		private const string UDBFR_UserRightsInfo		= "R000000000";
		private const string UDBFR_OperatorName			= "R000000001";
		private const string UDBFR_Restrictions			= "R000000002";

		private const string UDBFT_YearMonthUnsecure	= "T000000000";
		private const string UDBFT_TotalTime			= "T000000001";
		private const string UDBFT_ConnectTime			= "T000000002";
		private const string UDBFT_EvaluationTime		= "T000000003";
		private const string UDBFT_SimulationTime		= "T000000004";

		//end of field definitions

		public static string TextToRa(string decrypted, int codepage = 28592 /* ISO-8859-2 */)
		{
			var enc = Encoding.GetEncoding(codepage);
			byte[] d = enc.GetBytes(decrypted);
			byte[] r = enc.GetBytes(ELVIFENBerlin);
			byte[] e = new byte[d.Length];

			for (int pos = 0; pos < d.Length; pos++)
			{
				// The key index repeats every r.Length bytes. kpos is also added to the shift, so
				// equal key bytes at different positions still shift differently.
				int kpos = pos % r.Length;
				int ros = r[kpos];
				int vos = d[pos];

				// Output stays within 32..127, so decryption sees the same bytes as transformable.
				// With an example key byte 10 at position 0, 'A' (65) becomes 32 + (65+10+0+1) %
				// 96 = 108.
				e[pos] = (byte)(vos > 31 && vos < 128 ? 32 + ((vos + ros + kpos + 1) % 96) : vos);
			}
			
			// Converts the shifted bytes back to text in the same codepage used to produce them.
			return enc.GetString(e);
		}
		public static string TextFromRa(string encrypted, int codepage = 28592 /* ISO-8859-2 */)
		{
			Encoding enc = Encoding.GetEncoding(codepage);
			
			byte[] key = enc.GetBytes(ELVIFENBerlin);
			byte[] eb = enc.GetBytes(encrypted);
			byte[] db = new byte[eb.Length];

			for (int pos = 0; pos < eb.Length; pos++)
			{
				int kpos = pos % key.Length;
				byte kos = key[kpos];
				int vos = eb[pos];
				// Adding 127 to e's own 32 and the +1 from encryption gives v + 160 overall, which
				// is v - 32 modulo 96, so adding 32 restores v. With key byte 10 at position 0,
				// 108 gives 32 + (108-10-0+127) % 96 = 32 + 33 = 65.
				db[pos] = (byte)(vos > 31 && vos < 128 ? 32 + ((vos - kos - kpos + 127) % 96) : vos);
			}

			return enc.GetString(db);
		}
	}
}
