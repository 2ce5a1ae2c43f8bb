/// <summary>
/// Base for formula classes that set themselves up from a JSON data table.
/// </summary>
public abstract class BaseFormula
{
	public abstract void Init(JSONDataStruct dataTable);
}
