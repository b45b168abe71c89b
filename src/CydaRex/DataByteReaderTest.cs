using UnityEngine;

namespace CydaRex
{

	/// <summary>
	/// Asset used to check that a text asset can be read line by line with the ByteReader.
	/// </summary>
	[CreateAssetMenu(fileName = "New DataByteReaderTest", menuName = "TP Lib/Reader Test", order = -200)]
	public class DataByteReaderTest : ScriptableObject
	{
		#region VariableDeclarations

		[SerializeField] private TextAsset textAsset;

		#endregion

		/// <summary>
		/// Reads every row and discards them, to check that parsing finishes without errors.
		/// </summary>
		[ContextMenu("Test Read")]
		private void TestRead()
		{
			ByteReader reader = new ByteReader(textAsset);
			BetterList<string> line;
			do
			{
				line = reader.ReadCSV();
			} while (line != null && line.size != 0);
		}
	}
}
