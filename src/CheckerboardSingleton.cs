/*
 * Builds and resizes a board scene: a grid, a banner pole, floor tiles and numbered labels, all
 * under one root created in the constructor. SetCheckerboardTimes is the public entry. It scales
 * the grid, then grows or shrinks the tile and label pools to match the multiplier. Pooled objects
 * are reused across calls, so later calls only hide the surplus or instantiate what is missing.
 */
using System;
using System.Collections.Generic;
using System.Singleton;
using UnityEngine;

/// <summary>
/// 棋盘单例
/// </summary>
public class CheckerboardSingleton : Singleton<CheckerboardSingleton>
{
    private GameObject _tilePrefab;
    private GameObject _numberPrefab;
    private Transform _checkerboardParent;
    private Transform _tileParent;
    private Transform _numberParent;
    private GameObject _gridGo;
    private GameObject _bannerPoleGo;
    /// <summary>
    /// Index order is creation order, so for a smaller board the first N entries are the ones kept
    /// visible.
    /// </summary>
    private List<GameObject> _tileGos = new();
    private List<GameObject> _numberGos = new();

    private const int BOARD_SIZE_LENGTH = 560;
    private static readonly Vector3 POS_OFFSET = new(-60, 0, -60);
    private static readonly Vector3 BANNER_POS = new(-25.4f, -2.62f, -25.2f);

    private const int GRID_SIZE_LENGTH = 2;
    private const int TILE_SIZE_LENGTH = 112;
    private const string GRID_PREFAB_PATH = "Prefab/Model/Grid";
    private const string BANNER_PREFAB_PATH = "Prefab/Model/Banner_Pole";
    private const string TILE_PREFAB_PATH = "Prefab/Model/Tile";
    private const string NUMBER_PREFAB_PATH = "Prefab/Model/Number";

    public CheckerboardSingleton()
    {
        _tilePrefab = Resources.Load<GameObject>(TILE_PREFAB_PATH);
        _numberPrefab = Resources.Load<GameObject>(NUMBER_PREFAB_PATH);
        _checkerboardParent = new GameObject("CheckerboardParent").transform;
        _tileParent = new GameObject("TileParent").transform;
        _tileParent.SetParent(_checkerboardParent);
        _numberParent = new GameObject("NumberParent").transform;
        _numberParent.SetParent(_checkerboardParent);


        // The grid stays hidden until the first SetCheckerboardTimes call shows and scales it.
        _gridGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(GRID_PREFAB_PATH));
        _gridGo.transform.SetParent(_checkerboardParent);
        _gridGo.SetActive(false);
        _bannerPoleGo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(BANNER_PREFAB_PATH));
        _bannerPoleGo.transform.SetParent(_checkerboardParent);
        _bannerPoleGo.transform.localPosition = BANNER_POS;
    }

    /// <summary>
    /// 根据倍率设置棋盘内容
    /// </summary>
    /// <param name="time"></param>
    public void SetCheckerboardTimes(int time)
    {
        SetGridTimes(time);
        SetTileTimes(time);
        SetNumbers(time);
    }

    private void SetGridTimes(int time)
    {
        _gridGo.SetActive(true);
        // Example: time 1 gives scale (280,10,280) at (220,-2.2,220); time 2 gives z scale 560 and
        // z position 560-60=500, so the grid stretches along z only.
        var horiLen = 280;
        var vertLen = 280 * time;
        var offset = BOARD_SIZE_LENGTH * time * 0.5f;
        _gridGo.transform.localScale = new Vector3(horiLen, 10, vertLen);
        _gridGo.transform.localPosition = new Vector3(280f, -2.2f, offset) + POS_OFFSET;
    }

    private void SetTileTimes(int time)
    {
        var vertTileCount = 5;
        // Multiplier 1 gives 5 by 5 = 25 tiles; any other value gives 5 by 10 = 50 tiles.
        var horiTileCount = time == 1 ? vertTileCount : vertTileCount * GRID_SIZE_LENGTH;
        var totalTileCount = vertTileCount * horiTileCount;
        var existTileCount = _tileGos.Count;
        if (existTileCount == totalTileCount)
        {
            _tileGos.ForEach(go => { go.SetActive(true); });
        }
        else if (existTileCount > totalTileCount)
        {
            // Shrinking re-shows the first totalTileCount tiles and hides the rest, keeping them
            // for a later grow.
            for (var i = 0; i < totalTileCount; i++)
            {
                _tileGos[i].SetActive(true);
            }
            for (var i = totalTileCount; i < existTileCount; i++)
            {
                _tileGos[i].SetActive(false);
            }
        }
        else
        {
            _tileGos.ForEach(go => { go.SetActive(true); });
            var tmpCount = totalTileCount - existTileCount;
            // New tiles continue column after column from the existing count. Growing from 25 to
            // 50 starts at xIndex 5 and adds columns 5 to 9, each with yIndex 0 to 4. Each pass
            // adds five, which fits because both totals are multiples of five.
            var xIndex = existTileCount / vertTileCount;
            var yIndex = 0;
            while (tmpCount > 0)
            {
                for (var index = 0; index < vertTileCount; index++)
                {
                    var tileGo = BuildTileGo(yIndex, xIndex);
                    tileGo.name = $"Tile_{yIndex}_{xIndex}";
                    _tileGos.Add(tileGo);
                    yIndex++;
                    tmpCount--;
                }
                yIndex = 0;
                xIndex += 1;
            }
        }
    }

    private void SetNumbers(int time)
    {
        var existNumCount = _numberGos.Count;
        // 144 labels are 12 rows of 12; 288 doubles the rows to 24.
        var totalNumCount = time == 1 ? 144 : 288;
        if (existNumCount == totalNumCount)
        {
            _numberGos.ForEach(go => { go.SetActive(true); });
        }
        else if (existNumCount > totalNumCount)
        {
            // Entries past the target count are hidden.
            for (var i = totalNumCount; i < existNumCount; i++)
            {
                _numberGos[i].SetActive(false);
            }
        }
        else
        {
            _numberGos.ForEach(go =>
            {
                go.SetActive(true);
            });
            // New labels are numbered by their list index, so numbering continues from the
            // existing count.
            for (var i = existNumCount; i < totalNumCount; i++)
            {
                _numberGos.Add(BuildNumberGo(i));
            }
        }
    }

    private GameObject BuildTileGo(int x, int y)
    {
        var tileGo = UnityEngine.Object.Instantiate<GameObject>(_tilePrefab);
        tileGo.transform.SetParent(_tileParent);
        // The first argument sets x and the second z, 112 units apart; SetTileTimes passes the row
        // index first, so added columns extend along z.
        tileGo.transform.localPosition = new Vector3(TILE_SIZE_LENGTH * x, -2.7f, TILE_SIZE_LENGTH * y);
        return tileGo;
    }
    
    private GameObject BuildNumberGo(int number)
    {
        var numGo = UnityEngine.Object.Instantiate<GameObject>(_numberPrefab);
        numGo.transform.SetParent(_numberParent);
        numGo.name = $"Number_{number}";

        // Example: label 150 gives row 12, column 6, placed at (240, -2.5, 480) with 40 units per
        // cell.
        var row = number / 12;
        var col = number % 12;
        numGo.transform.localPosition = new Vector3(40 * col, -2.5f, 40 * row);
        // The prefab must hold a TextMesh somewhere in its children.
        var text = numGo.GetComponentInChildren<TextMesh>();
        text.text = number.ToString();

        return numGo;
    }
}
