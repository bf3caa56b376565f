/*
 * Logs the tilemap cell under the mouse cursor to the console each time the left mouse button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.Tilemaps;


public class GetTileOfTileMap : MonoBehaviour
{
    [SerializeField] private Tilemap tilemap;


    private float lastTime;
    private float speed;

    private void Awake()
    {
        this.speed = 1f;
        this.lastTime = -this.speed;
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {


            showTile();
        }







    }

    public void showTile()
    {


        // The screen position is converted to world space through the main camera, then to the
        // tilemap's integer cell coordinates.
        Debug.Log(tilemap.WorldToCell(Camera.main.ScreenToWorldPoint(Input.mousePosition)));


    }


}
