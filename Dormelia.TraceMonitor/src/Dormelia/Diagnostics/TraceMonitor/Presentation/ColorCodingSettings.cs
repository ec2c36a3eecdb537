/*
 * Two settings objects for presentation: one holds background and foreground colors for the
 * verbose, info, warning and error levels, and the other holds an available and a selected column
 * list and moves entries between them. Both check a license whenever they are built, so every
 * constructor and every Clone call passes through LicenseManager.Validate. The color class exposes
 * each color twice. The Color properties are hidden from XML serialization, while int properties
 * carry the same fields as packed ARGB values under the plain element names. Each class has a
 * Dirty flag that none of its setters or move methods change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Drawing;

namespace Dormelia.Diagnostics.TraceMonitor.Presentation
{
	/// <summary>
	/// Binary serialization ([Serializable]) stores the private Color fields directly, while
	/// XmlSerializer sees only the public int properties, because every Color property is
	/// XmlIgnore.
	/// </summary>
	[Serializable]
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class ColorCodingSettings : ICloneable
	{
		#region private members ...
		private Color _backgroundColorVerbose;
		private Color _backgroundColorError;
		private Color _backgroundColorInfo;
		private Color _backgroundColorWarning;
		private Color _foregroundColorVerbose;
		private Color _foregroundColorError;
		private Color _foregroundColorInfo;
		private Color _foregroundColorWarning;
		/// <summary>
		/// Starts false in every new instance, including those made by Clone, and only the Dirty
		/// setter changes it.
		/// </summary>
		private bool _dirty = false;
		#endregion

		#region constructors ...
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorCodingSettings()
		{
			// Validation fails with a LicenseException before any field is assigned.
			LicenseManager.Validate(typeof(ColorCodingSettings));

			// Defaults: white, red, wheat and yellow backgrounds for verbose, error, info and
			// warning, each with black text.
			_backgroundColorVerbose = Color.White;
			_backgroundColorError = Color.Red;
			_backgroundColorInfo = Color.Wheat;
			_backgroundColorWarning = Color.Yellow;

			_foregroundColorVerbose = Color.Black;
			_foregroundColorError = Color.Black;
			_foregroundColorInfo = Color.Black;
			_foregroundColorWarning = Color.Black;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorCodingSettings
			(
			Color backgroundColorVerbose,
			Color backgroundColorError,
			Color backgroundColorInfo,
			Color backgroundColorWarning,
			Color foregroundColorVerbose,
			Color foregroundColorError,
			Color foregroundColorInfo,
			Color foregroundColorWarning
			)
		{
			LicenseManager.Validate(typeof(ColorCodingSettings));

			// These defaults are all overwritten by the assignments below, so the finished object
			// depends only on the eight arguments.
			_backgroundColorVerbose = Color.White;
			_backgroundColorError = Color.Red;
			_backgroundColorInfo = Color.Wheat;
			_backgroundColorWarning = Color.Yellow;

			_foregroundColorVerbose = Color.Black;
			_foregroundColorError = Color.Black;
			_foregroundColorInfo = Color.Black;
			_foregroundColorWarning = Color.Black;

			_backgroundColorError = backgroundColorError;
			_backgroundColorInfo = backgroundColorInfo;
			_backgroundColorWarning = backgroundColorWarning;
			_backgroundColorVerbose = backgroundColorVerbose;

			_foregroundColorError = foregroundColorError;
			_foregroundColorInfo = foregroundColorInfo;
			_foregroundColorWarning = foregroundColorWarning;
			_foregroundColorVerbose = foregroundColorVerbose;
		}
		#endregion

		#region public methods & properties ...
		public bool Dirty { [MethodImpl(MethodImplOptions.NoInlining)] get { return _dirty; } [MethodImpl(MethodImplOptions.NoInlining)] set { _dirty =  value; } }

		/// <summary>
		/// Each Color property here is left out of XML output and mirrored by an int property below
		/// that reads and writes the same field.
		/// </summary>
		[XmlIgnore]
		public Color BackgroundColorVerbose { [MethodImpl(MethodImplOptions.NoInlining)] get { return _backgroundColorVerbose; } [MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorVerbose = value; } }
        [XmlIgnore]
		public Color BackgroundColorInfo { [MethodImpl(MethodImplOptions.NoInlining)] get { return _backgroundColorInfo; } [MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorInfo = value; } }
        [XmlIgnore]
		public Color BackgroundColorError { [MethodImpl(MethodImplOptions.NoInlining)] get { return _backgroundColorError; } [MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorError = value; } }
        [XmlIgnore]
		public Color BackgroundColorWarning { [MethodImpl(MethodImplOptions.NoInlining)] get { return _backgroundColorWarning; } [MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorWarning = value; } }
        [XmlIgnore]
		public Color ForegroundColorVerbose { [MethodImpl(MethodImplOptions.NoInlining)] get { return _foregroundColorVerbose; } [MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorVerbose = value; } }
        [XmlIgnore]
		public Color ForegroundColorInfo { [MethodImpl(MethodImplOptions.NoInlining)] get { return _foregroundColorInfo; } [MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorInfo = value; } }
        [XmlIgnore]
		public Color ForegroundColorError { [MethodImpl(MethodImplOptions.NoInlining)] get { return _foregroundColorError; } [MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorError = value; } }
        [XmlIgnore]
		public Color ForegroundColorWarning { [MethodImpl(MethodImplOptions.NoInlining)] get { return _foregroundColorWarning; } [MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorWarning = value; } }
		#endregion
	 
		#region xml serialization properties ...

		/// <summary>
		/// The element is named after the Color property but holds a signed ARGB int: opaque white
		/// (A, R, G, B all 255) is 0xFFFFFFFF, which is written as -1.
		/// </summary>
		[XmlElement(ElementName="BackgroundColorVerbose")]
		public int XmlBackgroundColorVerbose
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_backgroundColorVerbose); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorVerbose = DeserializeColor(value); }
		}

		[XmlElement(ElementName="BackgroundColorInfo")]
		public int XmlBackgroundColorInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_backgroundColorInfo); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorInfo = DeserializeColor(value); }
		}

		[XmlElement(ElementName="BackgroundColorError")]
		public int XmlBackgroundColorError
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_backgroundColorError); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorError = DeserializeColor(value); }
		}

		[XmlElement(ElementName="BackgroundColorWarning")]
		public int XmlBackgroundColorWarning
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_backgroundColorWarning); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _backgroundColorWarning = DeserializeColor(value); }
		}

		[XmlElement(ElementName="ForegroundColorVerbose")]
		public int XmlForegroundColorVerbose
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_foregroundColorVerbose); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorVerbose = DeserializeColor(value); }
		}

		[XmlElement(ElementName="ForegroundColorInfo")]
		public int XmlForegroundColorInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_foregroundColorInfo); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorInfo = DeserializeColor(value); }
		}

		[XmlElement(ElementName="ForegroundColorError")]
		public int XmlForegroundColorError
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_foregroundColorError); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorError = DeserializeColor(value); }
		}

		[XmlElement(ElementName="ForegroundColorWarning")]
		public int XmlForegroundColorWarning
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return SerializeColor(_foregroundColorWarning); }
			[MethodImpl(MethodImplOptions.NoInlining)] set { _foregroundColorWarning = DeserializeColor(value); }
		}
		#endregion

		#region private methods ...
		/// <summary>
		/// ToArgb packs alpha into the top byte, followed by red, green and blue; the color's name
		/// is not kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int SerializeColor(Color color)
		{
			return color.ToArgb();
		}
	
		/// <summary>
		/// FromArgb rebuilds a color from the four bytes but not its name, so a loaded red has
		/// Color.Red's ARGB value yet does not compare equal to Color.Red with ==, since Color
		/// equality also compares names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Color DeserializeColor(int color)
		{
			return Color.FromArgb(color);
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Goes through the full constructor, so the license is checked again, and the copy's Dirty
		/// is false whatever this instance holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			return new ColorCodingSettings( _backgroundColorVerbose,
											_backgroundColorError,
											_backgroundColorInfo,
											_backgroundColorWarning,
											_foregroundColorVerbose,
											_foregroundColorError,
											_foregroundColorInfo,
											_foregroundColorWarning);
		}
		#endregion
	}

	/// <summary>
	/// Keeps two column lists and moves single entries from one to the other, either by position or
	/// by item.
	/// </summary>
	[Serializable]
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class ColumnSettings : ICloneable
	{
		#region private members ...
		private ColCollection _avCols;
		private ColCollection _slCols;
		private bool _dirty = false;
		#endregion

		#region constructors ...
		/// <summary>
		/// Empty column lists; used by new profiles and by the XmlSerializer.
		/// </summary>
		public ColumnSettings() : this(new ColCollection(), new ColCollection())
		{
			// Runs after the chained constructor's body, which has already validated this type
			// once.
			LicenseManager.Validate(typeof(ColumnSettings));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColumnSettings(ColCollection availableColumns, ColCollection selectedColumns)
		{
			LicenseManager.Validate(typeof(ColumnSettings));

			_avCols = availableColumns;
			_slCols = selectedColumns;
		}
		#endregion
		
		#region public methods & properties ...
		/// <summary>
		/// There is no setter, so callers can change the list's contents but cannot swap the
		/// collection itself.
		/// </summary>
		public ColCollection AvailableColumns
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _avCols; }
		}

		public ColCollection SelectedColumns
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _slCols; }
		}

		public bool Dirty { [MethodImpl(MethodImplOptions.NoInlining)] get { return _dirty; } [MethodImpl(MethodImplOptions.NoInlining)] set { _dirty = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveAvailToSel(int index)
		{
			// Reads the entry before removing it so the same object can then be added to the
			// selected list; the index must be valid for the available list.
			object o = _avCols[index];
			_avCols.RemoveAt(index);
			_slCols.Add(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveAvailToSel(ColItem item)
		{
			// Finds the item's position in the available list and hands it to the index overload,
			// so the item is expected to be in that list.
			int i = _avCols.IndexOf(item);
			MoveAvailToSel(i);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveSelToAvail(int index)
		{
			// Mirrors MoveAvailToSel in the other direction: read from the selected list, remove
			// it there, then add it to the available list.
			object o = _slCols[index];
			_slCols.RemoveAt(index);
			_avCols.Add(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveSelToAvail(ColItem item)
		{
			int i = _slCols.IndexOf(item);
			MoveSelToAvail(i);
		}
		#endregion

		#region ICloneable Members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			// Any exception while cloning the collections or validating the license is caught and
			// null is returned, so callers check the result for null instead of catching.
			try
			{
				ColumnSettings cs = new ColumnSettings( (ColCollection) _avCols.Clone(), (ColCollection) _slCols.Clone());
				// Unlike the color settings, a column clone keeps the source's Dirty state.
				cs.Dirty = this.Dirty;
				
				return cs;
			} 
			catch
			{
				return null;
			}
		}
		#endregion
	}
}
