/*
 * Numeric product codes for drives, with Unknown as -1; no two members share a value.
 */
namespace BelbeZa.MotionBench.Connections.Domain
{
   public enum ProductCode
   {
      Unknown = -1,
      /// <summary>
      /// Members without an explicit value follow the previous one, so AMD2000_9A is 12,
      /// AMD5000_35A is 13 and AMD5000_6A is 14.
      /// </summary>
      AMD2000_3A = 11,
      AMD2000_9A,
      AMD5000_35A,
      AMD5000_6A,
      AMD2000_9A_STO_CoE = 23,
      AMD2000_3A_STO_CoE = 24,
      AMD2000_9A_STO_SoE = 25,
      AMD2000_3A_STO_SoE = 26,
      AMD2000_20A_STO_SoE = 36,
      AMD2000_15A_STO_SoE = 39,
      /// <summary>
      /// Declaration order is not numeric order: AMD5X_3A is 37, and the next member, AMD5X_6A,
      /// becomes 38, between the 36 and 39 above.
      /// </summary>
      AMD5X_3A = 37,
      AMD5X_6A,
      AMD5X_20A = 29,
      AMD5X_12A = 30,
      AMD5X_35A = 31,
      AMD5X_55A = 34,

      /// <summary>
      /// Each Mk3 block holds six consecutive codes: 40 to 45 here, then 47 to 52, 53 to 58, 59 to
      /// 64, 65 to 70 and 71 to 76. Reordering members inside a block changes their codes.
      /// </summary>
      AMD5X_Mk3_20A_Type_000_000 = 40,
      AMD5X_Mk3_12A_Type_000_000,
      AMD5X_Mk3_35A_Type_000_000,
      AMD5X_Mk3_55A_Type_000_000,
      AMD5X_Mk3_3A_Type_000_000,
      AMD5X_Mk3_6A_Type_000_000,

      AMD5X_Mk3_20A_Type_001_000 = 47,
      AMD5X_Mk3_12A_Type_001_000,
      AMD5X_Mk3_35A_Type_001_000,
      AMD5X_Mk3_55A_Type_001_000,
      AMD5X_Mk3_3A_Type_001_000,
      AMD5X_Mk3_6A_Type_001_000,

      AMD5X_Mk3_20A_Type_000_001 = 53,
      AMD5X_Mk3_12A_Type_000_001,
      AMD5X_Mk3_35A_Type_000_001,
      AMD5X_Mk3_55A_Type_000_001,
      AMD5X_Mk3_3A_Type_000_001,
      AMD5X_Mk3_6A_Type_000_001,

      AMD5X_Mk3_20A_Type_000_002 = 59,
      AMD5X_Mk3_12A_Type_000_002,
      AMD5X_Mk3_35A_Type_000_002,
      AMD5X_Mk3_55A_Type_000_002,
      AMD5X_Mk3_3A_Type_000_002,
      AMD5X_Mk3_6A_Type_000_002,

      AMD5X_Mk3_20A_Type_001_001 = 65,
      AMD5X_Mk3_12A_Type_001_001,
      AMD5X_Mk3_35A_Type_001_001,
      AMD5X_Mk3_55A_Type_001_001,
      AMD5X_Mk3_3A_Type_001_001,
      AMD5X_Mk3_6A_Type_001_001,

      AMD5X_Mk3_20A_Type_001_002 = 71,
      AMD5X_Mk3_12A_Type_001_002,
      AMD5X_Mk3_35A_Type_001_002,
      AMD5X_Mk3_55A_Type_001_002,
      AMD5X_Mk3_3A_Type_001_002,
      AMD5X_Mk3_6A_Type_001_002,

      AMD5X_HIL = 77,
   }
}
