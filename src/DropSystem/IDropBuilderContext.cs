/*
 * Gives drop builders int storage keyed by guid, plus ranged random numbers.
 */
namespace DraneTro.DropSystem
{
	public interface IDropBuilderContext
	{
		int GetInt(string guid, int defaultValue);
		void SetInt(string guid, int value);
		float NextRandom(float min, float max);
		int NextRandom(int min, int max);
	}
}
