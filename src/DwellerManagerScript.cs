using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dweller manager script.
/// Owns every dweller, keyed by the dweller's Guid, walks them along their movement paths and
/// shows the dweller selector.
/// Attached to Script Container.
/// </summary>
public class DwellerManagerScript : MonoBehaviour
{
    public ReferenceContainerScript _Ref;

    private class Dweller
    {
        public GameObject Model;
        public string Name;
        public List<Vector3> Path = new List<Vector3>();   // points still to walk, the next one first
    }

    private GameObject _DwellerSelector;
    private Dictionary<Guid, Dweller> _DwellerList = new Dictionary<Guid, Dweller>();
    private int _DwellerCount;

    private void Start()
    {
        Debug.Log("DwellerManagerScript: Start called.");

        InitializeReferences();
        SelectNoDweller();
    }

    private void InitializeReferences()
    {
        _DwellerSelector = GameObject.Find(Constants.DwellerSelectorName);
    }

    // walks each dweller toward the next point of its path at a constant speed
    private void Update()
    {
        foreach (var dweller in _DwellerList.Values)
        {
            if (dweller.Path.Count == 0) continue;

            Transform model = dweller.Model.transform;
            model.position = Vector3.MoveTowards(model.position, dweller.Path[0], Constants.DwellerSpeed * Time.deltaTime);
            if (model.position.Equals(dweller.Path[0])) dweller.Path.RemoveAt(0);
        }
    }

    public Guid CreateNewDweller()
    {
        Guid dwellerGuid = Guid.NewGuid();

        Dweller dweller = new Dweller();
        dweller.Model = Instantiate((GameObject)Resources.Load(Constants.DwellerModelName));
        dweller.Model.name = "Dweller " + dwellerGuid.ToString();
        dweller.Name = Constants.DwellerNames[_DwellerCount % Constants.DwellerNames.Length];
        _DwellerCount++;

        _DwellerList[dwellerGuid] = dweller;
        return dwellerGuid;
    }

    public void RemoveDweller(Guid dwellerGuid)
    {
        if (!_DwellerList.ContainsKey(dwellerGuid)) return;

        Destroy(_DwellerList[dwellerGuid].Model);
        _DwellerList.Remove(dwellerGuid);
    }

    public string GetDwellerName(Guid dwellerGuid)
    {
        if (!_DwellerList.ContainsKey(dwellerGuid)) return String.Empty;

        return _DwellerList[dwellerGuid].Name;
    }

    public void SetDwellerPosition(Guid dwellerGuid, Vector3 position)
    {
        _DwellerList[dwellerGuid].Model.transform.position = position;
    }

    // the points are walked after those already given
    public void AddDwellerMovementPath(Guid dwellerGuid, Vector3[] path)
    {
        _DwellerList[dwellerGuid].Path.AddRange(path);
    }

    // position in front of a room
    public Vector3 GetWithDwellerPositionOffset(Vector3 position)
    {
        return position + Constants.DwellerPositionOffset;
    }

    // position behind a room, where a dweller changes rows
    public Vector3 GetWithDwellerBGPositionOffset(Vector3 position)
    {
        return position + Constants.DwellerBGPositionOffset;
    }

    public void SelectDweller(Guid dwellerGuid)
    {
        if (!_DwellerList.ContainsKey(dwellerGuid)) return;

        _DwellerSelector.transform.position = _DwellerList[dwellerGuid].Model.transform.position;
        _DwellerSelector.SetActive(true);
    }

    public void SelectNoDweller()
    {
        _DwellerSelector.SetActive(false);
    }
}
