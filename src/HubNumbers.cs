/*
 * Builds a row of 3D digit objects for a string and returns them through Hub's request. A prefab
 * is loaded from Resources by Type, and for each character the child named after that character is
 * cloned. The clones are laid out left to right from inPos, and coin digits get a small lift. The
 * total width and the array go back through the ref parameters.
 */
using UnityEngine;

public class HubNumbers : MonoBehaviour 
{

    #region Enums

    public enum Type
    {
        kCoin,
        kScore,
        kVehicle
    }

    #endregion

	#region Methods

	void Awake()
	{
        Hub hub = GetComponent<Hub>();
        hub.HandleRequestNumbers += OnRequestNumbers;
	} 

	void OnRequestNumbers( Type inType,
                           string inNumbersText,
	                       Vector3 inPos,
                           ref float inWidth,
                           ref GameObject[] inGameObjects )
	{
        GameObject gameObject = null;

        switch ( inType )
        {
            case Type.kCoin:
                gameObject = Resources.Load( "Hub/Coin" ) as GameObject;
                break;
            case Type.kScore:
                gameObject = Resources.Load( "Hub/Score" ) as GameObject;
                break;
            case Type.kVehicle:
                gameObject = Resources.Load( "Hub/Vehicle" ) as GameObject;
                break;
        }

        // There is one object per character, and each character must match a child name. For
        // example, "120" needs children named "1", "2" and "0". An empty string gives an empty
        // array and a width of 0.
        GameObject[] gameObjects = new GameObject[inNumbersText.Length];

        for ( int i = 0; i < gameObjects.Length; ++i )
        {
            gameObjects[i] = Instantiate( gameObject.transform.FindChild(
                inNumbersText[i].ToString() ).gameObject );
        }

        Vector3 position = inPos;
        float width = 0.0f;

        for ( int i = 0; i < gameObjects.Length; ++i )
        {
            // Clones copy the source child's active state, so each one is switched on here.
            gameObjects[i].SetActive( true );

            if ( i > 0 )
            {
                // Each step adds the previous digit's half-width, a 0.15 gap and the current
                // digit's half-width, which puts position.x at the digit's centre. With
                // half-widths of 0.2, the first centre is at inPos.x + 0.2 and the second at 0.2 +
                // 0.2 + 0.15 + 0.2 = 0.75.
                position.x += gameObjects[i - 1].GetComponent<MeshFilter>().
                    mesh.bounds.extents.x * gameObjects[i - 1].
                    transform.localScale.x;

                position.x += 0.15f;
            }

            width = gameObjects[i].GetComponent<MeshFilter>().
                mesh.bounds.extents.x * gameObjects[i].transform.localScale.x;
            position.x += width;

            gameObjects[i].transform.position = position;
        }

        float lift = 0.0f;

        switch ( inType )
        {
            case Type.kCoin:
                // Only coin digits are raised, by 0.175 along each digit's local up axis.
                lift = 0.175f;
                break;
            case Type.kScore:
                break;
            case Type.kVehicle:
                break;
        }

        for ( int i = 0; i < gameObjects.Length; ++i )
        {
            gameObjects[i].transform.Translate( 0.0f, lift, 0.0f );
        }

        // The last centre plus its half-width gives the distance from inPos to the right edge. In
        // the example that is 0.75 + 0.2 = 0.95.
        inWidth = position.x - inPos.x + width;
        inGameObjects = gameObjects;
	} 

	#endregion
}
