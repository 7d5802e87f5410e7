/*
 * Holds one level's settings as an editor asset: layer parameters, a tileset and an optional text
 * map. The nested Random subclass sets them itself on enable, with randomized room ranges and a
 * randomly picked tileset.
 */
using CalviLix.LevelGeneration.DataObjects;
using VelmeLio.ExplorationGame;
using VelmeLio.DataObjects;
using VelmeLio.Scripts;
using UnityEngine;

namespace VelmeLio.DataObjects
{

	/*
	 * Level Data Object
	 * Contains structural level Data information
	 */
	[CreateAssetMenu(fileName = "newLevelParams", menuName = "VelmeLio/Level Parameters")]
	public class LevelParameters : ClayScriptableObject
	{
		[SerializeField]
		public LayerParameters[] Parameters;
		public TileSetData tileset;

		[Tooltip("#=wall, _=floor, @=playerSpawn, e=enemy")]
		[TextArea(10,100)]
		public string customOverrideMap;


		public class Random : LevelParameters
		{
			protected override void OnEnable() {
				base.OnEnable();
				// Editing a copy made by Instantiate leaves the loaded Rooms resource unchanged.
				var rooms = Instantiate(Resources.Load<RoomParameters>("Data/Levels/Rooms"));
				// Range with ints excludes max, so MinRoomCount is 3 to 5 and MaxRoomCount is that
				// plus 0 to 2; room sizes are 5 to 7 plus 0 to 3.
				rooms.MinRoomCount = between(3, 6);
				rooms.MaxRoomCount = rooms.MinRoomCount + between(0, 3);
				rooms.MinRoomSize = between(5, 8);
				rooms.MaxRoomSize = rooms.MinRoomSize + between(0, 4);
				Parameters = new LayerParameters[] { rooms, CreateInstance<PathParameters>(), Resources.Load<LayerParameters>("Data/Levels/Enemies") };
				tileset = TileSetData.RandomTilesetData();
			}

			private int between(int min, int max)
			{
				return UnityEngine.Random.Range(min, max);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		public Level CreateLevel()
		{
			return default(Level);
		}
	}
}
