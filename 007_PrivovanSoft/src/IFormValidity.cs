/// <summary>
/// DOM validity contract: checks validity, or sets a custom validation error message.
/// </summary>
[TypeMarker]
internal interface IFormValidity
{
	[DomName("checkValidity")]
	bool CheckValidity();

	[DomName("setCustomValidity")]
	void SetCustomValidity(string error);
}
