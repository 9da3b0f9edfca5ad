using System;
using System.Reflection;
namespace Ez
{
	/// supports get and set a member
	///  
	/// getFields and getProperties cache their result on the instance;
	/// setValue/getValue use no cache.
	///
	public class PropertyReader
	{

		/// property info
		public struct Variable
		{
			public Type type;
			public string name;
		}

		/// <summary>
		/// Filled on first call from the runtime type, so a subclass lists its own members; later
		/// calls return the same array.
		/// </summary>
		Variable[] _fields_cache;
		Variable[] _props_cache;

		public PropertyReader()
		{

		}

		/// get all fields info by reflection
		public Variable[] getFields()
		{
			if (_fields_cache == null)
				_fields_cache = getFields(this.GetType());
			return _fields_cache;
		}

		/// get all properties infos by reflection 
		public Variable[] getProperties()
		{
			if (_props_cache == null)
				_props_cache = getProperties(this.GetType());
			return _props_cache;
		}

		/// get value by property name
		public object getValue(string name)
		{
			System.Reflection.PropertyInfo p = this.GetType().GetProperty(name);
			// name must be a public property of the runtime type; otherwise GetProperty returns
			// null and this call throws.
			return p.GetValue(this, null);
		}
        
		/// set value by property name
		public void setValue(string name, object value)
		{
			System.Reflection.PropertyInfo p = this.GetType().GetProperty(name);
			p.SetValue(this, value, null);
		}

        
		/// getFields by type.  CANNOT BE CACHE!
		/// if you want cache it, you SHOULD set it yourself like:
		/// (1) const member
		/// (2) static member
		/// (3) use a cache locally
		public static Variable[] getFields(Type type)
		{
			// Only public fields are listed, static ones included; GetProperties below lists
			// public properties the same way.
			FieldInfo[] fields = type.GetFields();
			Variable[] vars = new Variable[fields.Length];
			for (int i = 0; i < fields.Length; ++i)
			{
				// Variable is a struct, so assigning through the array index writes into the
				// element itself.
				vars[i].name = fields[i].Name;
				vars[i].type = fields[i].FieldType;
			}
			return vars;
		}

		/// getProperties by type, CANNOT BE CACHE! 
		/// if you want cache it, you SHOULD set it yourself like:
		/// (1) const member
		/// (2) static member
		/// (3) use a cache locally 
		public static Variable[] getProperties(Type type)
		{
			PropertyInfo[] properties = type.GetProperties();
			Variable[] vars = new Variable[properties.Length];
			for (int i = 0; i < properties.Length; ++i)
			{
				vars[i].name = properties[i].Name;
				vars[i].type = properties[i].PropertyType;
			}
			return vars;
		}
	}
}
