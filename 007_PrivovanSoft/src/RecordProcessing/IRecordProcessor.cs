/*
 * Contract that handles one record given an owner and a state object.
 */
namespace RecordProcessing
{
	internal interface IRecordProcessor
	{
        void ProcessRecord(B25GaPR8Cu9xtHmVgJA.IPK7WZRhBixJ81O6L9B owner, yGWlLINGsLKYfjkS5KZ.GB80thNY08p38xuOCnp record,
			 CN98ueN6D35gG5B8MkL.Qr6gDINCIUToVybDlkE state);
	}
}
