// Stand-in for the Boo runtime (Boo.Lang.Runtime.RuntimeServices and its numeric promotion), as the
// decompiled UnityScript calls it: string concatenation, equality, truth, coercion and property access,
// all dispatched by reflection on the operands' runtime types.
using System;
using System.Globalization;
using System.Reflection;
using Boo.Lang.Runtime.DynamicDispatching;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		// String addition: the other operand is turned into its text (null into nothing).
		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
		public static string op_Addition(object lhs, string rhs) { return string.Concat(lhs, rhs); }

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null || rhs == null)
			{
				// A type with its own == (a destroyed engine object equals null) decides.
				object other = lhs ?? rhs;
				MethodInfo op = FindOperator("op_Equality", other.GetType(), lhs == null ? null : lhs.GetType(), rhs == null ? null : rhs.GetType());
				return op != null && (bool)op.Invoke(null, new object[] { lhs, rhs });
			}
			if (NumericPromotions.IsNumeric(lhs) && NumericPromotions.IsNumeric(rhs))
				return NumericPromotions.Equal(lhs, rhs);
			MethodInfo userOp = FindOperator("op_Equality", lhs.GetType(), lhs.GetType(), rhs.GetType())
				?? FindOperator("op_Equality", rhs.GetType(), lhs.GetType(), rhs.GetType());
			if (userOp != null) return (bool)userOp.Invoke(null, new object[] { lhs, rhs });
			return lhs.Equals(rhs);
		}

		// Truth as Boo sees it: null, false, zero and the empty string are false; a type with an
		// implicit conversion to bool (engine objects) answers for itself; anything else is true.
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			string text = value as string;
			if (text != null) return text.Length > 0;
			if (NumericPromotions.IsNumeric(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
			MethodInfo op = FindConversion(value.GetType(), typeof(bool));
			if (op != null) return (bool)op.Invoke(null, new object[] { value });
			return true;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			MethodInfo op = FindConversion(value.GetType(), toType);
			if (op != null) return op.Invoke(null, new object[] { value });
			if (toType.IsEnum && NumericPromotions.IsNumeric(value)) return Enum.ToObject(toType, value);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}

		public static object GetProperty(object target, string name)
		{
			object instance = target is Type ? null : target;
			MemberInfo member = FindMember(target, name);
			if (member is PropertyInfo) return ((PropertyInfo)member).GetValue(instance, null);
			return ((FieldInfo)member).GetValue(instance);
		}

		public static object SetProperty(object target, string name, object value)
		{
			object instance = target is Type ? null : target;
			MemberInfo member = FindMember(target, name);
			PropertyInfo property = member as PropertyInfo;
			if (property != null) property.SetValue(instance, Coerce(value, property.PropertyType), null);
			else ((FieldInfo)member).SetValue(instance, Coerce(value, ((FieldInfo)member).FieldType));
			return value;
		}

		// The public property or field of that name on the object (or, for a Type, its static one),
		// the most derived declaration first.
		static MemberInfo FindMember(object target, string name)
		{
			Type type = target as Type ?? target.GetType();
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo property = t.GetProperty(name, Members);
				if (property != null && property.GetIndexParameters().Length == 0) return property;
				FieldInfo field = t.GetField(name, Members);
				if (field != null) return field;
			}
			throw new MissingMemberException(type.FullName, name);
		}

		// A user-defined binary operator on declaringType whose parameters accept both operands
		// (a null operand fits any reference parameter).
		static MethodInfo FindOperator(string name, Type declaringType, Type lhs, Type rhs)
		{
			foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (method.Name != name) continue;
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 2 && Accepts(parameters[0].ParameterType, lhs) && Accepts(parameters[1].ParameterType, rhs)) return method;
			}
			return null;
		}

		static bool Accepts(Type parameter, Type argument)
		{
			return argument == null ? !parameter.IsValueType : parameter.IsAssignableFrom(argument);
		}

		// An op_Implicit or op_Explicit from one type to the other, declared on either of them.
		static MethodInfo FindConversion(Type from, Type to)
		{
			foreach (Type declaring in new Type[] { from, to })
				foreach (MethodInfo method in declaring.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				{
					if (method.Name != "op_Implicit" && method.Name != "op_Explicit") continue;
					if (to.IsAssignableFrom(method.ReturnType) && method.GetParameters()[0].ParameterType.IsAssignableFrom(from)) return method;
				}
			return null;
		}
	}
}

namespace Boo.Lang.Runtime.DynamicDispatching
{
	// Numeric promotion for mixed-type comparisons: decimals or integers are compared exactly,
	// anything with a floating operand as double.
	public static class NumericPromotions
	{
		public static bool IsNumeric(object value)
		{
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return !(value is Enum);
				default:
					return false;
			}
		}

		public static bool Equal(object lhs, object rhs)
		{
			if (IsFloating(lhs) || IsFloating(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
		}

		static bool IsFloating(object value)
		{
			return value is float || value is double;
		}
	}
}
