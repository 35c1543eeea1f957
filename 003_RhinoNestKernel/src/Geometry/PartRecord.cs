/*
 * Plain mutable value record of one part's descriptive and display data, including a thumbnail
 * image; it has no behavior.
 */
namespace Geometry
{
	using System.Drawing;
	using System.ComponentModel;

	internal struct PartRecord
	{
		internal string Title;
		internal int Sheet;
		internal int Copies;
		internal double Weight;
		internal string Material;
		internal string Description;
		internal string Notes;
		internal int Priority;
		internal Image Thumbnail;
	}

	
}
