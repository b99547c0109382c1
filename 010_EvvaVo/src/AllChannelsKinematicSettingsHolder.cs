/*
 * Keeps one kinematic settings entry for each channel and shows them in a property grid as a
 * numbered collection. The constructor and Recreate both replace the whole array with new entries
 * of the null-transform type, so any earlier settings are dropped. The collection returned by
 * KinematicParams is new on each read, but it holds the stored entry objects themselves.
 */
using System.ComponentModel;

namespace EvvaVo
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
 	public class AllChannelsKinematicSettingsHolder
	{
		private ChannelKinematicSettingsHolder[] holders;
		
		public AllChannelsKinematicSettingsHolder(int chan_count)
		{
			holders = new ChannelKinematicSettingsHolder[chan_count];
			for (int i=0; i<holders.Length; i++)
			{
				holders[i] = new ChannelKinematicSettingsHolder(ChannelKinematics.NullTransform);
			}
		}

		/// <summary>
		/// Builds fresh null-transform entries for the given count; the old entries and their
		/// values are lost.
		/// </summary>
		public void Recreate(int chan_count)
		{
			holders = new ChannelKinematicSettingsHolder[chan_count];
			for (int i=0; i<holders.Length; i++)
			{
				holders[i] = new ChannelKinematicSettingsHolder(ChannelKinematics.NullTransform);
			}
		}

		[Category("Настройкии кинематики каналов"), DisplayName("Каналы"), Description("Настройки кинематических схем для каналов")]
		[TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelKinematicSettingsHolder >))]
		public NumberedObjectTitleCollection<ChannelKinematicSettingsHolder> KinematicParams
		{
			get
			{
				// Only null when Recreate or the constructor never ran; otherwise an empty array
				// gives an empty collection.
				if (holders == null)
					return null;
				else
				{
					NumberedObjectTitleCollection<ChannelKinematicSettingsHolder> coll =
						new NumberedObjectTitleCollection<ChannelKinematicSettingsHolder>();
					coll.FormatString = "Кинематическая схема канала {0}";
					coll.ConstDisplayValue = "Настройки кинематических схем для каналов.";
					for (int i=0; i<holders.Length; i++)
					{
						// Items are references to the stored entries, so edits through the
						// collection change them, while adding to or removing from it leaves the
						// array as it was.
						coll.Add(holders[i]);
					}
					return coll;
				}
			}
		}
	}
}
