/*
 * Builds random names by joining one entry from each of four word lists.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "SDS/Misc/Namepool" )]
public class SoulNamepool : ScriptableObject
{
	[SerializeField]
	public string[] PreName;
	public string[] FirstName;
	public string[] LastName;
	public string[] PostName;
	public string[] SpecialNames;

	public string RandomName()
	{
		// The parts join with no separator except before the post-name, and Trim drops the
		// trailing space when that entry is empty.
		return ( Rnd( PreName ) + Rnd( FirstName ) + Rnd( LastName ) + " " + Rnd( PostName ) ).Trim();
	}

	public string Rnd( string[] names )
	{
		return names[Random.Range( 0, names.Length )];
	}
}
