/*
 * Looks up an Android resource id from a file name. It drops the extension, reads the public field
 * of that name on the given type, and returns 0 when no such field exists.
 */
using System;
using System.IO;
using System.Linq;

namespace FlightsTracker.Droid.Utils
{
	static class ResourceManagerEx
	{
		internal static int IdFromTitle(string title, Type type)
		{
			var name = Path.GetFileNameWithoutExtension(title);
			var idInt = GetId(type, name);
			return idInt;
		}

		static int GetId(Type type, string propertyName)
		{
			var fields = type.GetFields();
			var nestedClass = fields.Select(p => p).FirstOrDefault(p => p.Name == propertyName);
			if(nestedClass != null)
			{
				return(int)nestedClass.GetValue(type);
			}
			else
			{
				return 0;
			}
		}
	}
}
