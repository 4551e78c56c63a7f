/*
 * EMF EMR_MOVETOEX record whose payload is a single Int32PairRecord point. The constructor creates
 * an empty payload, so ReadFields can fill it from the reader without a null check.
 */
using System.IO;

//===============================================================================
// EMR_MOVETOEX structure
//===============================================================================

[RecordAttribute(y = RecordType.EMR_MOVETOEX, U = 16u)]
internal sealed class MoveToRecord : RecordBase5 {

    private Int32PairRecord ptl_Value;

    public MoveToRecord() : base() {
	
        Int32PairRecord visibleRegVarPOINTL = new Int32PairRecord();
        Payload(visibleRegVarPOINTL);
    }

    public Int32PairRecord Payload() {
        return ptl_Value;
    }

    public void Payload(Int32PairRecord value) {
        ptl_Value = value;
    }

    public override void ReadFields(System.IO.BinaryReader reader) {
        // Reads only the payload; any fields before it are left to RecordBase5.
        this.Payload().ReadFrom(reader);
    }
}
