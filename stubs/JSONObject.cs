// Stand-in for the JSONObject asset (outside code): parses for real with System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject {
	public List<JSONObject> list = new List<JSONObject>();
	public float n;
	JsonElement element;

	// depth limits how deep the original parses; the whole text is parsed here.
	public JSONObject( string text, int depth ) : this( JsonDocument.Parse( text ).RootElement ) { }

	JSONObject( JsonElement element )
	{
		this.element = element;
		if (element.ValueKind == JsonValueKind.Array) list = element.EnumerateArray().Select( e => new JSONObject( e ) ).ToList();
		if (element.ValueKind == JsonValueKind.Number) n = element.GetSingle();
	}

	public JSONObject GetField( string name )
	{
		return element.ValueKind == JsonValueKind.Object && element.TryGetProperty( name, out JsonElement value ) ? new JSONObject( value ) : null;
	}
}
