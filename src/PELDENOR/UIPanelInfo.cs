using System;

namespace PELDENOR
{
    /// <summary>
    /// One entry of UIPanelType.json: a panel and the Resources path of its prefab.
    /// </summary>
    [Serializable]
    public class UIPanelInfo
    {
        public UIPanelType panelType;
        public string path;
    }
}
