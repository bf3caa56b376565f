// Stand-in of the Unity engine (UnityEngine.Tilemaps): a tilemap as a dictionary of cells to tiles, with a one-unit grid at the object's position.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : Object { }

    public class Tile : TileBase
    {
        public Sprite sprite;
        // host-side: a placeholder tile with a name and an optional sprite.
        public static Tile Create(string name, Sprite sprite = null) => new Tile { name = name, sprite = sprite };
    }

    public sealed class Tilemap : Component
    {
        [SerializeField] Vector3 m_CellSize = Vector3.one;
        [SerializeField] Dictionary<Vector3Int, TileBase> m_Tiles = new Dictionary<Vector3Int, TileBase>();

        public Vector3 cellSize { get => m_CellSize; set => m_CellSize = value; }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) m_Tiles.Remove(position); else m_Tiles[position] = tile;
        }
        public TileBase GetTile(Vector3Int position) => m_Tiles.TryGetValue(position, out var t) ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public bool HasTile(Vector3Int position) => GetTile(position) != null;
        public void ClearAllTiles() => m_Tiles.Clear();

        public Vector3Int WorldToCell(Vector3 world)
        {
            Vector3 o = transform.position;
            return new Vector3Int(Mathf.FloorToInt((world.x - o.x) / m_CellSize.x), Mathf.FloorToInt((world.y - o.y) / m_CellSize.y), 0);
        }
        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x * m_CellSize.x, cell.y * m_CellSize.y, 0f);
        public Vector3 GetCellCenterWorld(Vector3Int cell) => CellToWorld(cell) + new Vector3(m_CellSize.x / 2f, m_CellSize.y / 2f, 0f);
    }
}
