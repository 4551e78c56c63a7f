/// <summary>
/// Base class that holds a name and an enabled flag, each with a getter and a setter. The flag
/// starts false.
/// </summary>
internal abstract class ElementBase3 : ServiceConfig {
	string name;
	bool enabled;
	
	public ElementBase3 () {}

	public string Name() {
		return name;
	}
	
	public void Name(string value) {
		name = value;		
	}
	
	public bool IsEnabled() {
		return enabled;
	}
	
	public void IsEnabled(bool value) {
		enabled = value;
	}
}
