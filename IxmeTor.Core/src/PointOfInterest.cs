/*
 * Holds one map point's identity, coordinates, address, village, name and category colour as plain
 * settable values.
 */
namespace IxmeTor.Core
{
	public class PointOfInterest
	{
		public PointOfInterest ()
		{
		}

		public string Id
		{ 
			get; 
			set; 
		}

		public string Address
		{ 
			get; 
			set; 
		}

		public float Latitude
		{ 
			get; 
			set; 
		}

		public float Longitude
		{ 
			get; 
			set; 
		}

		public string VillageName
		{ 
			get; 
			set; 
		}

		public string PointOfInterestName
		{ 
			get; 
			set; 
		}

		public RGBAColor POICategoryColor
		{ 
			get; 
			set; 
		}

        /// <summary>
        /// Joins the parts with a spaced dash, so "Main St 4" and "Oberdorf" give "Main St 4 -
        /// Oberdorf"; a null part becomes empty text.
        /// </summary>
        public string GetFullAddressText()
        {
            return $"{Address} - {VillageName}";
        }
	}
}
