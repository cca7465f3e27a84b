/*
 * Enum helpers in three groups. The first makes display strings by swapping underscores and
 * spaces. The second makes a file form that stores the type name, the member name and the member's
 * position in Enum.GetValues. The third does flag arithmetic by casting enums to int. The file
 * form is read back by position only, through RawToEnum, so reordering or inserting members
 * changes what stored strings decode to. The flag helpers share ValidatePair and rely on
 * (int)(object) unboxing, which throws for enums whose underlying type is not int.
 */
using System;
using System.Collections.Generic;

namespace TelbeLia.Utilities
{
	public class EnumEx
	{
		private EnumEx()
		{
		}

		public static string ToString(Enum Variable)
		{
			string str = Variable.ToString();
			str = str.Replace('_', ' ');
			return str;
		}

		/// <summary>
		/// Enum.Parse here is case-sensitive and throws on unknown names; EnumType supplies only
		/// its runtime type.
		/// </summary>
		public static Object FromString(string EnumStr, Enum EnumType)
		{
			EnumStr = EnumStr.Replace(' ', '_');
			return Enum.Parse(EnumType.GetType(), EnumStr);
		}

		/// <summary>
		/// Example: a member Red at position 2 of enum Colors gives "Colors.Red{2}".
		/// </summary>
		public static string ToFileString(Enum Variable)
		{
			string strFileType = Variable.GetType().Name + '.' + Variable.ToString();
			strFileType += '{' + EnumToRaw(Variable).ToString() + '}';
			return strFileType;
		}

		/// <summary>
		/// Reads only the number between the first '{' and the first '}'; the name in front is
		/// ignored. Returns null for an empty string, missing or empty braces, a non-integer, or an
		/// out-of-range position.
		/// </summary>
		public static Object FromFileString(Type EnumType, string EnumStr)
		{
			if (EnumStr == string.Empty)
				return null;
			int i1 = EnumStr.IndexOf("{");
			int i2 = EnumStr.IndexOf("}");
			if (i1 == -1 | i2 == -1 | i1 > i2 - 2)
				return null;
			string intStr = EnumStr.Substring(i1 + 1, i2 - i1 - 1);
			int rawIndex = 0;
			if (!int.TryParse(intStr, out rawIndex))
				return null;
			return RawToEnum(rawIndex, EnumType);
		}

		/// <summary>
		/// Uses the enum's int value as an ApplicationTexts id; any exception yields an empty
		/// string.
		/// </summary>
		public static string ToLangString(Enum Variable)
		{
			int enumAsInt = (int)(object)Variable;
			string result = string.Empty;
			try
			{
				result = ApplicationTexts.Global.Text(enumAsInt);
			}
			catch (Exception E)
			{
				string str = E.ToString();
			}
			return result;
		}

		/// <summary>
		/// True when every bit of variable is already set in source, so a zero-valued variable is
		/// inside any source of the same type.
		/// </summary>
		public static bool IsInside(Enum source, Enum variable)
		{
			if (source == null || variable == null)
				return false;

			if (source.GetType() != variable.GetType())
				return false;

			int sourceInt = (int)(object)source;
			int addVariableInt = (int)(object)variable;

			int result = sourceInt | addVariableInt;
			if (result == sourceInt)
				return true;
			else
				return false;
		}

		/// <summary>
		/// ORs the bits of variable into source. A null or non-T source gives default(T), and a
		/// null or non-T variable returns source unchanged.
		/// </summary>
		public static T Add<T>(Enum source, Enum variable)
		{
			object validResult = ValidatePair<T>(source, variable);
			if (validResult != null)
				return (T)validResult;
			int sourceAsInt = (int)(object)source;
			int variableAsInt = (int)(object)variable;
			int result = sourceAsInt | variableAsInt;
			T tResult = default(T);
			try
			{
				tResult = (T)(object)result;
			}
			catch (Exception E)
			{
				string err = E.Message;
			}
			return tResult;
		}

		/// <summary>
		/// Clears from source each member of T whose bits lie within variable and are still all set
		/// there. XOR is applied only after that check, so it never sets bits. Example: Read|Write
		/// minus Write gives Read.
		/// </summary>
		public static T Remove<T>(Enum source, Enum variable)
		{
			object validResult = ValidatePair<T>(source, variable);
			if (validResult != null)
				return (T)validResult;

			T[] elements = GetAllElements<T>(variable);

			int sourceAsInt = (int)(object)source;

			for (int i = 0; i < elements.Length; i++)
			{
				int elementInt = (int)(object)elements[i];
				if ((sourceAsInt | elementInt) == sourceAsInt)
				{
					sourceAsInt = sourceAsInt ^ elementInt;
				}
			}
			return IntToEnum<T>(sourceAsInt);
		}

		/// <summary>
		/// Lists every defined member of T whose bits lie within source, including a zero-valued
		/// member if T defines one. Null or a different enum type gives an empty array.
		/// </summary>
		public static T[] GetAllElements<T>(Enum source)
		{
			if (source == null)
				return new T[0];

			if(source.GetType() != typeof(T))
				return new T[0];

			List<T> result = new List<T>();
			Array values = Enum.GetValues(typeof(T));
			for (int i = 0; i < values.Length; i++)
			{
				Enum element = (Enum)(object)values.GetValue(i);
				if (IsInside(source, element))
				{
					result.Add((T)values.GetValue(i));
				}
			}
			return result.ToArray();
		}

		public static T[] GetAllElements<T>()
		{
			return (T[])Enum.GetValues(typeof(T));
		}


		public static int EnumToInt(Enum variable)
		{
			if (variable == null)
				return 0;
			return (int)(object)variable;
		}
		public static T IntToEnum<T>(int variableInt)
		{
			T result = default(T);
			try
			{
				result = (T)(object)variableInt;
			}
			catch (Exception E)
			{
				string err = E.Message;
			}
			return result;
		}

		/// <summary>
		/// Positions follow Enum.GetValues order, which is sorted by value, not by declaration.
		/// </summary>
		private static object RawToEnum(int rawIndex, Type EnumType)
		{
			Array arrEnum = Enum.GetValues(EnumType);
			if (rawIndex >= arrEnum.Length | rawIndex < 0)
				return null;
			return arrEnum.GetValue(rawIndex);
		}
		private static int EnumToRaw(Enum Value)
		{
			Array arrEnum = Enum.GetValues(Value.GetType());
			return Array.IndexOf(arrEnum, Value);
		}

		/// <summary>
		/// Returns null when both arguments are usable; any other return is the result that the
		/// caller passes straight back.
		/// </summary>
		private static object ValidatePair<T>(Enum source, Enum variable)
		{
			if (source == null)
				return default(T);

			if (source.GetType() != typeof(T))
				return default(T);

			T tSource = (T)(object)source;

			if (variable == null)
				return tSource;

			if (variable.GetType() != typeof(T))
				return tSource;
			return null;
		}
	}
}
