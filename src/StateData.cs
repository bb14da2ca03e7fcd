/*
 * StateEnvironment holds named, typed variables set up as serialized data, plus the state type
 * they belong to. Each getter finds a variable by name with a linear search, first match winning,
 * and returns that kind of value field; a missing name or a null table yields the default
 * argument.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StateDataAttribute : PropertyAttribute
{
}

[Serializable]
public class StateEnvironment
{
	public enum VariableType
	{
		None,
		String,
		Int,
		Float,
		Enum
	}

	[Serializable]
	private class Variable
	{
		public string name = string.Empty;
		/// <summary>
		/// Not checked by the getters, so GetInt on a String variable returns its intValue field, 0
		/// unless that was set.
		/// </summary>
		public VariableType type;

		// Variables
		public string stringValue = string.Empty;
		public int intValue = 0;
		public float floatValue = 0;
		public Enum enumValue = null;
	}

	public System.Type stateType;

	[SerializeField]
	private List<Variable> variableTable;

	public StateEnvironment(System.Type state_type)
	{
		this.stateType = state_type;
	}

	/// <summary>
	/// Returns the string value
	/// </summary>
	public string GetString(string variable_name, string default_value = null)
	{
		// GetString falls back to null by default, unlike the numeric getters' 0.
		Variable variable;
		if (this.TryGetVariable(variable_name, out variable))
		{
			return variable.stringValue;
		}

		return default_value;
	}

	/// <summary>
	/// Returns the int value
	/// </summary>
	public int GetInt(string variable_name, int default_value = 0)
	{
		Variable variable;
		if (this.TryGetVariable(variable_name, out variable))
		{
			return variable.intValue;
		}

		return default_value;
	}

	/// <summary>
	/// Returns the float value
	/// </summary>
	public float GetFloat(string variable_name, float default_value = 0)
	{
		Variable variable;
		if (this.TryGetVariable(variable_name, out variable))
		{
			return variable.floatValue;
		}

		return default_value;
	}

	private bool TryGetVariable(string variable_name, out Variable variable)
	{
		if (this.variableTable == null)
		{
			variable = null;
			return false;
		}

		foreach (Variable state_variable in this.variableTable) {
			if (state_variable.name == variable_name)
			{
				variable = state_variable;
				return true;
			}
		}

		variable = null;
		return false;
	}
}
