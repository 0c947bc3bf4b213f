/*
 * Required stored result for one dialog id, used by SpecialDialogMaster conditions.
 */
using UnityEngine;

[System.Serializable]
public class SpecialDialogResultData
{
    public string id;
    [SerializeField]
    public SpecialDialogResult result;
}
