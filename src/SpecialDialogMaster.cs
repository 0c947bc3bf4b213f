/*
 * Inspector-set rule for one special dialog: which prefab, which stage range and timings, how
 * often, and which other dialog results it requires.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;

[System.Serializable]
public class SpecialDialogMaster
{
    public string id;
    public GameObject dispDialogPrefab;
    public int stageLvMin;
    public int stageLvMax;
    public int dispPerCount;
    [FormerlySerializedAs("reuqireUnityAdsReady")]
    public bool requireUnityAdsReady;
    public bool feverEndTiming;
    public bool stageStartTiming;
    public bool popMinTiming;
    public List<SpecialDialogResultData> otherSpecialDialogResultList;
    public bool onlyOnce = true;
}
