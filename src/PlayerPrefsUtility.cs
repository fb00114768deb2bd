/*
 * Wraps Unity PlayerPrefs with typed access for bool, int, float and string only. Get and Set
 * choose the storage call from the runtime type and store a bool as the int 1 or 0. Any other type
 * throws before PlayerPrefs is touched.
 */
using UnityEngine;
using System;
using System.Linq;

public class PlayerPrefsUtility
{
	static readonly Type BOOL = typeof(bool);
	static readonly Type INT = typeof(int);
	static readonly Type FLOAT = typeof(float);
	static readonly Type STRING = typeof(string);

	/// <summary>
	/// Checks the type of the specified type.
	/// </summary>
	/// <param name="type">Type.</param>
	public static void AssertType(Type type)
	{
		if (!new[] { BOOL, INT, FLOAT, STRING }.Contains(type))
			throw new Exception("PlayerPrefs for type " + type + " are NOT SUPPORTED.");
	}

	/// <summary>
	/// Gets the playerPrefs of the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static T Get<T>(string key, T defaultValue = default(T))
	{
		// Uses the default value's runtime type when there is one, so T can be object. With a null
		// default, T decides; for example, Get<string>(key) reads a string.
		var type = (defaultValue == null) ? typeof(T) : defaultValue.GetType();

		AssertType(type);

		if (type == BOOL)
			return (T)(object)(PlayerPrefs.GetInt(key, (bool)(object)defaultValue ? 1 : 0) == 1);
		else if (type == INT)
			return (T)(object)PlayerPrefs.GetInt(key, (int)(object)defaultValue);
		else if (type == FLOAT)
			return (T)(object)PlayerPrefs.GetFloat(key, (float)(object)defaultValue);
		else if (type == STRING)
			return (T)(object)PlayerPrefs.GetString(key, (string)(object)defaultValue);

		// Not reached for supported types, because AssertType throws for every other type.
		return default(T);
	}

	/// <summary>
	/// Sets the playerPrefs for the specified key as type T.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void Set<T>(string key, T value)
	{
		// A null value throws here, because GetType is called on it before the type check.
		var type = value.GetType();
		AssertType(type);

		if (type == BOOL)
			PlayerPrefs.SetInt(key, (bool)(object)value ? 1 : 0);
		else if (type == INT)
			PlayerPrefs.SetInt(key, (int)(object)value);
		else if (type == FLOAT)
			PlayerPrefs.SetFloat(key, (float)(object)value);
		else if (type == STRING)
			PlayerPrefs.SetString(key, (string)(object)value);
	}
}
