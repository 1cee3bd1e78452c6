/*
 * Turns an integer geometry ID into the four enum values that describe a coil's geometry: geometry
 * size, tube diameter, fin type and tube type. The lookup is a single private method on the
 * partial Coil class, so only Coil's own code can call it, and it hands back all four results
 * through out parameters rather than a return value. It reads and writes no fields of Coil, so its
 * result depends on the ID alone, and calls need no particular order or setup. Accepted IDs are 1
 * to 105, 1069 to 1072, 1085, 1086, 1102, 1106 and 1121 to 1177; any other ID ends in a
 * CalterexException instead of a result.
 */
namespace Calterex.LordeRio
{
    #region Coil Component
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Every branch that returns normally assigns all four out parameters, as C# requires
        /// before such a method can return, so a caller never sees a partial result. The throwing
        /// path writes none of them, so a caller that catches the exception still holds whatever
        /// its own variables had before the call. Example: geometryID 33 yields F32x28, _1x2inch,
        /// Corrugated and Grooved.
        /// </summary>
        private void GetGeometryProperties(int geometryID,out GeometrySize geometrySize, out TubeDiameter tubeDiameter,out FinType finType, out TubeType tubeType)
        {
            // Case labels are constants, so C# rejects a repeated label at compile time and each
            // accepted ID appears exactly once. Matching is by value, not by position, which is
            // why the 1069 to 1072 block can sit after 1127 without changing any result. The
            // mapping is not one-to-one in the other direction: some IDs give identical outputs,
            // so an ID cannot be recovered from the four values.
            switch (geometryID)
            {
                // IDs 1 to 4 all use M25x19 with _3x8inch tubes and cover the four pairings of
                // Corrugated or Flat fins with Grooved or Smooth tubes; within this block odd IDs
                // are Grooved and even IDs are Smooth.
                case 1:
                    geometrySize = GeometrySize.M25x19;
                    tubeDiameter = TubeDiameter._3x8inch;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    break;
                case 2:
                    geometrySize = GeometrySize.M25x19;
                    tubeDiameter = TubeDiameter._3x8inch;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    break;
                // This case assigns tubeDiameter last, unlike case 1. The order of assignments
                // inside a case has no effect, because the caller only sees the out values after
                // the method returns.
                case 3:
                    geometrySize = GeometrySize.M25x19;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 4:
                    geometrySize = GeometrySize.M25x19;
                    tubeDiameter = TubeDiameter._3x8inch;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    break;
                // IDs 5 to 10 switch to F25x22 with _3x8inch and add Louvred fins, giving six
                // rows: Corrugated, Flat and Louvred, each first with Grooved and then with Smooth
                // tubes.
                case 5:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 6:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 7:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 8:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 9:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 10:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 11 to 16 repeat the six fin and tube pairings of 5 to 10 on F25x22 and
                // change only the diameter to _5x16inch, so ID n and n + 6 in this range differ in
                // tube diameter alone. Example: 9 gives F25x22, Louvred, Grooved, _3x8inch, and 15
                // gives the same with _5x16inch.
                case 11:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                case 12:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                case 13:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                case 14:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                case 15:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                case 16:
                    geometrySize = GeometrySize.F25x22;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                // IDs 17 to 22 reuse the six-row pattern of 5 to 10, now on M25x22 with _3x8inch
                // tubes.
                case 17:
                    geometrySize = GeometrySize.M25x22;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 18:
                    geometrySize = GeometrySize.M25x22;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 19:
                    geometrySize = GeometrySize.M25x22;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 20:
                    geometrySize = GeometrySize.M25x22;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 21:
                    geometrySize = GeometrySize.M25x22;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 22:
                    geometrySize = GeometrySize.M25x22;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 23 to 27 on M25x12 hold only five of the six pairings, starting at
                // Corrugated with Smooth tubes. The Corrugated with Grooved row for M25x12 and
                // _3x8inch is ID 93, far from this block, and a further M25x12 row sits at 1129,
                // so finding every M25x12 row means looking beyond 23 to 27.
                case 23:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 24:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 25:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 26:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 27:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 28 to 32 follow the same five-row layout on M25x25, and again the Corrugated
                // with Grooved row is kept apart, at ID 94.
                case 28:
                    geometrySize = GeometrySize.M25x25;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 29:
                    geometrySize = GeometrySize.M25x25;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 30:
                    geometrySize = GeometrySize.M25x25;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 31:
                    geometrySize = GeometrySize.M25x25;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 32:
                    geometrySize = GeometrySize.M25x25;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 33 to 36 begin the F32x28 rows with _1x2inch tubes in the four Corrugated or
                // Flat, Grooved or Smooth pairings.
                case 33:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 34:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 35:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 36:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                // IDs 37 to 40 keep F32x28 and repeat the order of 33 to 36 with _3x8inch, so 33
                // and 37 differ only in tube diameter.
                case 37:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 38:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 39:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 40:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 41 and 42 are the first rows with TES fins. TES appears only with F32x28 in
                // this table, here with _1x2inch and again at 60 and 61 with _12mm, each time as a
                // Grooved then Smooth pair.
                case 41:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.TES;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 42:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.TES;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                // IDs 43 to 46 give F38x33 with _1x2inch tubes in the same four Corrugated or
                // Flat, Grooved or Smooth pairings used at 33 to 36.
                case 43:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 44:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 45:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 46:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                // IDs 47 and 48 keep F38x33 but use _5x8inch tubes, Corrugated at 47 and Flat at
                // 48. Every row in the table that uses _5x8inch (47, 48, 49, 54, 55) has Smooth
                // tubes.
                case 47:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x8inch;
                    break;
                case 48:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x8inch;
                    break;
                // ID 49 is the first F38x66 row. F38x66 appears only with Flat fins, at 49, 68 and
                // 99, which differ in diameter (_5x8inch, _15mm, _15mm) and in tube type (Smooth,
                // Smooth, Grooved).
                case 49:
                    geometrySize = GeometrySize.F38x66;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x8inch;
                    break;
                // IDs 50 to 53 are M40x35 with _1x2inch tubes in the same four-row order as 43 to
                // 46; 54 and 55 then add _5x8inch with Smooth tubes only, mirroring 47 and 48.
                case 50:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 51:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 52:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 53:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._1x2inch;
                    break;
                case 54:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x8inch;
                    break;
                case 55:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x8inch;
                    break;
                // From 56 on, diameters whose names end in mm appear. IDs 56 to 59 follow the
                // F32x28 order of 33 to 36 with _12mm in place of _1x2inch, so, for example, 33
                // and 56 differ only in tube diameter.
                case 56:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 57:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 58:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 59:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                // IDs 60 and 61 are the _12mm counterparts of the TES pair at 41 and 42.
                case 60:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.TES;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 61:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.TES;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                // IDs 62 to 65 match 43 to 46 on F38x33, with _12mm instead of _1x2inch.
                case 62:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 63:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 64:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 65:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                // IDs 66 and 67 are F38x33 with _15mm tubes and Smooth tubes only; the Grooved
                // rows for the same two fin types come later, at 97 and 98.
                case 66:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 67:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // F38x66 with Flat fins and Smooth tubes, like 49 but with _15mm; its Grooved twin
                // is ID 99.
                case 68:
                    geometrySize = GeometrySize.F38x66;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // IDs 69 to 72 carry the M40x35 four-row order of 50 to 53 with _12mm tubes.
                case 69:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 70:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 71:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 72:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                // IDs 73 to 76 cover M40x35 with _15mm: the Smooth pair first, then the Grooved
                // pair at 75 and 76, so this size has all four pairings at _15mm in one contiguous
                // run.
                case 73:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 74:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 75:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 76:
                    geometrySize = GeometrySize.M40x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // IDs 77 to 84 are M50x50 and list pairings in a different order from earlier
                // blocks: Flat Smooth, Corrugated Smooth, Flat Grooved, Corrugated Grooved. 77 to
                // 80 use _12mm and 81 to 84 repeat the same order with _15mm, so ID n and n + 4
                // here differ only in diameter.
                case 77:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 78:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 79:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 80:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 81:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 82:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 83:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 84:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // IDs 85 to 92 are M35x35 in yet another order, Flat Smooth, Flat Grooved,
                // Corrugated Smooth, Corrugated Grooved, with _12mm up to 88 and _15mm from 89.
                // Because the order changes from block to block, fin or tube type cannot be read
                // off an ID's offset within its block; only the case body decides.
                case 85:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 86:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 87:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 88:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 89:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 90:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 91:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 92:
                    geometrySize = GeometrySize.M35x35;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // ID 93 supplies the Corrugated with Grooved row left out of the M25x12 block at
                // 23 to 27, and 94 does the same for M25x25 at 28 to 32.
                case 93:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 94:
                    geometrySize = GeometrySize.M25x25;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 95 and 96 add Louvred fins to F32x28 with _3x8inch tubes, next to the
                // Corrugated and Flat rows for that size and diameter at 37 to 40.
                case 95:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                case 96:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._3x8inch;
                    break;
                // IDs 97 and 98 are the Grooved counterparts of 66 and 67 (F38x33, _15mm), and 99
                // is the Grooved counterpart of 68 (F38x66, _15mm).
                case 97:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 98:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 99:
                    geometrySize = GeometrySize.F38x66;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // IDs 100 to 103 give F38x33 with Louvred fins, Grooved then Smooth, first with
                // _12mm and then with _15mm.
                case 100:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 101:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 102:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 103:
                    geometrySize = GeometrySize.F38x33;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // IDs 104 and 105 give the Louvred pair for F32x28 with _12mm. 105 ends the
                // unbroken run that starts at 1; IDs 106 to 1068 have no case and throw.
                case 104:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 105:
                    geometrySize = GeometrySize.F32x28;
                    finType = FinType.Louvred;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;


                // IDs 1085 and 1086 are the only M50x25 rows, both Corrugated with _12mm tubes,
                // Smooth at 1085 and Grooved at 1086. Above 105 accepted IDs are sparse: 1073 to
                // 1084, 1087 to 1101, 1103 to 1105 and 1107 to 1120 all reach the default branch.
                case 1085:
                    geometrySize = GeometrySize.M50x25;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                case 1086:
                    geometrySize = GeometrySize.M50x25;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._12mm;
                    break;
                // IDs 1102 and 1106 are the only rows using _20mm tubes, both M50x50 with Smooth
                // tubes, Corrugated at 1102 and Flat at 1106.
                case 1102:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._20mm;
                    break;
                case 1106:
                    geometrySize = GeometrySize.M50x50;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._20mm;
                    break;
                // IDs 1121 to 1128 are the V38x11 rows, all with Corrugated fins. 1121 is the only
                // Grooved one; 1122 to 1127 step through _6mm, _6x35mm, _6x5mm, _7mm, _8mm and
                // _10mm with Smooth tubes.
                case 1121:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1122:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1123:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1124:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1125:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1126:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // This is the only case in the table that uses _10mm.
                case 1127:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._10mm;
                    break;
                // IDs 1069 to 1072 are written after 1127 yet match exactly as if they were in
                // numeric order. They are the only M50x43 rows, all with _15mm: Corrugated Smooth,
                // Corrugated Grooved, Flat Smooth, Flat Grooved.
                case 1069:
                    geometrySize = GeometrySize.M50x43;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 1070:
                    geometrySize = GeometrySize.M50x43;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 1071:
                    geometrySize = GeometrySize.M50x43;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                case 1072:
                    geometrySize = GeometrySize.M50x43;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._15mm;
                    break;
                // Completes the Smooth V38x11 series with _5mm; it shares size, fin type and
                // diameter with 1121 and differs only in tube type.
                case 1128:
                    geometrySize = GeometrySize.V38x11;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                // ID 1129 is the only M25x12 row not on _3x8inch, and together with 11 to 16 it is
                // one of the only places _5x16inch appears.
                case 1129:
                    geometrySize = GeometrySize.M25x12;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5x16inch;
                    break;
                // From 1130 to 1177 rows come in blocks of six that each step through _5mm, _6mm,
                // _6x35mm, _6x5mm, _7mm, _8mm while size, fin type and tube type stay fixed. Every
                // case in this range fits (n - 1130) mod 6 as the diameter index, though the
                // switch never computes it: 1133 gives 3, the fourth entry, _6x5mm, as its case
                // body confirms.
                case 1130:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1131:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1132:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1133:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1134:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1135:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // IDs 1136 to 1141 keep V21x18 and Smooth tubes but switch to Corrugated fins, in
                // the same diameter order.
                case 1136:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1137:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1138:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1139:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1140:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1141:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // IDs 1142 to 1153 repeat the two V21x18 blocks above on V19x16: Flat fins at 1142
                // to 1147 and Corrugated at 1148 to 1153, all with Smooth tubes.
                case 1142:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1143:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1144:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1145:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1146:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1147:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                case 1148:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1149:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1150:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1151:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1152:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1153:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // IDs 1154 to 1159 give exactly the same four values as 1130 to 1135 (V21x18,
                // Flat, Smooth, same diameter order), so each of these IDs shares its result with
                // the ID 24 below it.
                case 1154:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1155:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1156:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1157:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1158:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1159:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Flat;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // IDs 1160 to 1165 likewise repeat 1136 to 1141 value for value. Every V21x18 row
                // in the table has Smooth tubes.
                case 1160:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1161:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1162:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1163:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1164:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1165:
                    geometrySize = GeometrySize.V21x18;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Smooth;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // IDs 1166 to 1177 are the Grooved V19x16 rows, Flat at 1166 to 1171 and
                // Corrugated at 1172 to 1177; each is the Grooved twin of the ID 24 below it, so
                // 1166 pairs with 1142 and 1172 with 1148.
                case 1166:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1167:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1168:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1169:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1170:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                case 1171:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Flat;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                case 1172:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._5mm;
                    break;
                case 1173:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._6mm;
                    break;
                case 1174:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._6x35mm;
                    break;
                case 1175:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._6x5mm;
                    break;
                case 1176:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._7mm;
                    break;
                // ID 1177 is the highest accepted ID; every larger value reaches the default
                // branch.
                case 1177:
                    geometrySize = GeometrySize.V19x16;
                    finType = FinType.Corrugated;
                    tubeType = TubeType.Grooved;
                    tubeDiameter = TubeDiameter._8mm;
                    break;
                // Any ID without a case lands here, including 0, negative values and every gap
                // between accepted ranges. It throws without touching the out parameters, which C#
                // allows because a throw is not a normal return.
                // Language.Message.ValidationGeometryID and the number 11 are passed straight to
                // the CalterexException constructor.
                default:
                    throw new CalterexException(Language.Message.ValidationGeometryID, 11);
            }
        }
    }
    #endregion
}
