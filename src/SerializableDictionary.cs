/*
 * Lets Unity serialize a Dictionary by copying its pairs into parallel key and value arrays before
 * saving, then rebuilding the dictionary from them after loading. The two small subclasses fix the
 * type arguments for box data and property types.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BoxDataDictionary : SerializableDictionary<string, Retro.BoxData>
{}

[System.Serializable]
public class BoxPropertiesDictionary : SerializableDictionary<string, Retro.PDataType>
{}

public class SerializableDictionary<TKey, TValue>
	: Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
	[SerializeField]
	TKey[] m_keys;
	[SerializeField]
	TValue[] m_values;

	public SerializableDictionary()
		: base()
	{}

	public SerializableDictionary(IDictionary<TKey, TValue> values)
		:	base(values.Count)
	{
		foreach (var value in values) {
			this[value.Key] = value.Value;
		}
	}

	public void CopyFrom(IDictionary<TKey, TValue> values) {
		this.Clear();

		foreach (var value in values) {
			this[value.Key] = value.Value;
		}
	}

	public void OnAfterDeserialize()
	{
		// The dictionary is rebuilt only when both arrays exist and have equal length; otherwise
		// the current contents are kept. Duplicate keys overwrite, so the last one wins, and the
		// arrays are then released.
		if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
		{
			this.Clear();
			var count = m_keys.Length;
			for (int i = 0; i < count; ++i)
			{
				this[m_keys[i]] = m_values[i];
			}

			m_keys = null;
			m_values = null;
		}
	}

	public void OnBeforeSerialize()
	{
		// Pairs are written in enumeration order, so key i stays matched with value i.
		var count = this.Count;
		m_keys = new TKey[count];
		m_values = new TValue[count];
		int i = 0;
		foreach (var item in this) {
			m_keys[i] = item.Key;
			m_values[i] = item.Value;
			i++;
		}
	}
}
