/*
 * Defines NoteAttribute, a class attribute that can be applied more than once and carries a note
 * type and text. Constructors without text take the type's first template. Constructors with text
 * put the second template in front of it. For example, Update with "x" gives "This component was
 * added in update: x", while Basic adds nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region Attributes

namespace CymeFen
{
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public class NoteAttribute : System.Attribute
	{
		/// <summary>
		/// For each NoteType, Item1 is the note used when no text is given and Item2 is the prefix
		/// for given text. Every enum value needs an entry, or the lookup throws.
		/// </summary>
		readonly Dictionary<NoteType, System.Tuple<string, string>> templates = 
			new Dictionary<NoteType, System.Tuple<string, string>>
		{
			{ NoteType.Basic, new System.Tuple<string, string>(string.Empty, string.Empty) },
			{ NoteType.Update, new System.Tuple<string, string>("This component was added in update.", "This component was added in update: ") },
		};

		public enum NoteType
		{
			Basic,
			Update,
		}

		public NoteAttribute()
		{
			this.type = NoteType.Basic;
			this.note = templates[NoteType.Basic].Item1;
		}

		public NoteAttribute(string note)
		{
			this.type = NoteType.Basic;
			this.note = templates[NoteType.Basic].Item2 + note;
		}

		public NoteAttribute(NoteType type)
		{
			this.type = type;
			this.note = templates[type].Item1;
		}

		public NoteAttribute(NoteType type, string note)
		{
			this.type = type;
			this.note = templates[type].Item2 + note;
		}

		public NoteType type
		{
			get;
			set;
		}

		public string note
		{
			get;
			set;
		}
	}
}
#endregion
