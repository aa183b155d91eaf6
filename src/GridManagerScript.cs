using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid manager script.
/// Holds for each grid cell the box covering it and the directions a dweller can leave it by.
/// Attached to Script Container.
/// </summary>
public class GridManagerScript : MonoBehaviour
{
    public enum MOVDIR { LEFT, RIGHT, TOP, BOTTOM }

    private class GridElement
    {
        public Guid BoxGuid = Guid.Empty;   // Guid.Empty means the cell is free
        public Constants.BoxSize BoxSize;
        public HashSet<MOVDIR> MovementDirections = new HashSet<MOVDIR>();
    }

    // filled on creation, so boxes can register in their Start whatever order the Starts run in
    private GridElement[,] _Grid = CreateGrid();

    private static GridElement[,] CreateGrid()
    {
        GridElement[,] grid = new GridElement[Constants.GridSizeX, Constants.GridSizeY];
        for (int x = 0; x < Constants.GridSizeX; x++)
        {
            for (int y = 0; y < Constants.GridSizeY; y++)
            {
                grid[x, y] = new GridElement();
            }
        }
        return grid;
    }

    public Vector3 GetGridTilePosition(GridIndex index)
    {
        return new Vector3(index.X * Constants.GridTileWidth, index.Y * Constants.GridTileHeight, 0f);
    }

    /// <summary>
    /// True when all size+1 cells from index rightward are inside the grid and free.
    /// </summary>
    public bool CheckForFreeGrid(GridIndex index, Constants.BoxSize size)
    {
        GridIndex cell = new GridIndex(index);
        for (int i = 0; i < (int)size + 1; i++)
        {
            if (!cell.IsValid() || _Grid[cell.X, cell.Y].BoxGuid != Guid.Empty) return false;
            cell = cell.GetRight();
        }

        return true;
    }

    public void SetGridElementOccupied(GridIndex index, Guid boxGuid, Constants.BoxSize size)
    {
        _Grid[index.X, index.Y].BoxGuid = boxGuid;
        _Grid[index.X, index.Y].BoxSize = size;
    }

    // frees the cell together with the moves out of it
    public void SetGridElementFree(GridIndex index)
    {
        _Grid[index.X, index.Y].BoxGuid = Guid.Empty;
        _Grid[index.X, index.Y].MovementDirections.Clear();
    }

    public Guid GetBoxGuidAtGridPosition(GridIndex index)
    {
        return _Grid[index.X, index.Y].BoxGuid;
    }

    public Constants.BoxSize GetBoxSizeAtGridPosition(GridIndex index)
    {
        return _Grid[index.X, index.Y].BoxSize;
    }

    public void AddMovementDirection(GridIndex index, MOVDIR direction)
    {
        _Grid[index.X, index.Y].MovementDirections.Add(direction);
    }

    public void RemoveMovementDirection(GridIndex index, MOVDIR direction)
    {
        _Grid[index.X, index.Y].MovementDirections.Remove(direction);
    }

    /// <summary>
    /// Shortest way from start to end, both included, following only the cells' movement
    /// directions; empty when there is no way.
    /// </summary>
    public List<GridIndex> FindPath(GridIndex start, GridIndex end)
    {
        // breadth first search, remembering from which cell each cell was reached
        GridIndex[,] cameFrom = new GridIndex[Constants.GridSizeX, Constants.GridSizeY];
        Queue<GridIndex> open = new Queue<GridIndex>();
        cameFrom[start.X, start.Y] = start;
        open.Enqueue(start);

        while (open.Count > 0)
        {
            GridIndex cell = open.Dequeue();
            if (cell == end)
            {
                List<GridIndex> path = new List<GridIndex> { cell };
                while (path[0] != start)
                {
                    path.Insert(0, cameFrom[path[0].X, path[0].Y]);
                }
                return path;
            }

            foreach (MOVDIR direction in _Grid[cell.X, cell.Y].MovementDirections)
            {
                GridIndex next = GetNeighbour(cell, direction);
                if (!next.IsValid() || cameFrom[next.X, next.Y] is not null) continue;
                cameFrom[next.X, next.Y] = cell;
                open.Enqueue(next);
            }
        }

        return new List<GridIndex>();
    }

    private GridIndex GetNeighbour(GridIndex index, MOVDIR direction)
    {
        switch (direction)
        {
            case MOVDIR.LEFT: return index.GetLeft();
            case MOVDIR.RIGHT: return index.GetRight();
            case MOVDIR.TOP: return index.GetAbove();
            default: return index.GetBelow();
        }
    }
}
