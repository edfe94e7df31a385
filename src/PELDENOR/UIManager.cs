/*
 * Keeps a stack of UI panels shown under the scene's Canvas. OnInit reads the UIPanelType text
 * resource into a map from panel type to resource path. PushPanel pauses the current top panel and
 * shows the new one, and PopPanel closes the top panel and resumes the one beneath it. Each panel
 * is instantiated from Resources on its first request, initialised, set to the current language
 * and cached, so later pushes reuse that same object. SwitchLanguage reaches only panels already
 * in the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace PELDENOR
{
    public class UIManager:ModuleManagerBase
    {
        //为了统一面板的显式和隐藏的代码规范。
        [Serializable]
        private class UIPanelTypeJson
        {
            //集合类型。
            public List<UIPanelInfo> infoList;
        }

        //当前显示的面板。
        public UIPanelType CurrentPanel;
        //画布
        private Transform canvasTransform;

        /// <summary>
        /// 画布
        /// </summary>
        private Transform CanvasTransform
        {
            get
            {
                if (canvasTransform == null)
                {
                    // Searched once and cached. Unity's overloaded null check makes the search run
                    // again if the Canvas object is destroyed.
                    canvasTransform = GameObject.Find("Canvas").transform;
                }

                return canvasTransform;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
            //解析json配置文件，获取面板类型集合以及path
            ParseUIPanelTypeJson();
        }
        
        public void SwitchLanguage(Language language)
        {
            // Before any panel has been loaded the cache is null, so there is nothing to switch.
            if(panelDict == null) return;
            panelDict.Values.ToList().ForEach(panel => panel.SwitchLanguage(language));
        }
        
        //存储面板的容器面板的路径
        private Dictionary<UIPanelType, string> panelPathDict;

        //缓存面板，避免重复加载面板资源
        private Dictionary<UIPanelType, BasePanel> panelDict;

        //存储显示的面板-栈容器
        private Stack<BasePanel> panelStack;

        /// <summary>
        /// 入栈-显示面板
        /// </summary>
        public BasePanel PushPanel(UIPanelType panelType)
        {
            //判断一下栈容器是否有东西
            if (panelStack == null)
            {
                panelStack = new Stack<BasePanel>();
            }

            //判断一下栈里有没有其他画布，需确保单界面的存在，把其它界面顶下去
            if (panelStack.Count > 0)
            {
                BasePanel topPanel = panelStack.Peek();//获取栈顶界面
                // Only the top panel is paused, because panels further down were already paused
                // when they were covered.
                topPanel.OnPause();
            }

            //获取将要加载的画布名字
            BasePanel panel = GetPanel(panelType);
            // OnEnter runs on every push, cached or new. Pushing a type that is already on the
            // stack pushes the same instance again.
            panel.OnEnter();
            panelStack.Push(panel);
            //当前画布.
            return panel;
        }

        /// <summary>
        /// 出栈 (把栈顶的界面弹出)
        /// </summary>
        public void PopPanel()
        {
            if (panelStack == null)
            {
                // Popping an empty stack just returns.
                panelStack = new Stack<BasePanel>();
            }
            //出栈前判断，栈里是否还有东西 ，无则return
            if (panelStack.Count <= 0) return;

            //出栈 （销毁, 移除栈顶的界面）
            BasePanel topPanel = panelStack.Pop();
            // The popped panel stays in panelDict, so the next push of its type reuses it rather
            // than loading it again.
            topPanel.OnClose();

            //出栈后再次判断，栈里是否还有画布，若有，显示新的栈顶画布
            if (panelStack.Count <= 0) return;

            //新栈顶画布显示
            BasePanel newTopPanel = panelStack.Peek();
            newTopPanel.OnResume();
        }

        /// <summary>
        /// 缓存机制#
        /// 用来获取、加载面板的方法
        /// </summary>
        private BasePanel GetPanel(UIPanelType panelType)
        {
            //每次获得面板的时候，都先判断缓存字典里有没有
            if (panelDict == null)
            {
                panelDict = new Dictionary<UIPanelType, BasePanel>();
            }

            //赋值操作
            BasePanel panel = GlobalTools.TryGet(panelDict, panelType);

            if (panel == null)
            {
                string panelPath = GlobalTools.TryGet(panelPathDict, panelType);
                //加载面板
                var panelObj = UnityEngine.Object.Instantiate(Resources.Load(panelPath), CanvasTransform, false) as GameObject;
                //缓存 获得面板时，先判断缓存字典里有没有
                panelDict.Add(panelType, panelObj.GetComponent<BasePanel>());//将画布组件缓存在map里
                //缓存后，下次就不会再执行添加操作
                panelObj.GetComponent<BasePanel>().OnInit();
                panel = panelObj.GetComponent<BasePanel>();
                // A new panel is set to the current language here, because SwitchLanguage reaches
                // only panels that are already cached.
                panel.SwitchLanguage(System.Singleton.Singleton<LanguageSingleton>.Instance.CurrentLanguage);
                //返回
                return panel;
            }
            else
            {
                return panel;
            }
        }
        
        //获得指定面板对象
        public BasePanel GetUIPanel(UIPanelType type)
        {
            // Returns only panels already loaded by a push and never loads one itself.
            if(panelDict.TryGetValue(type, out var panel))
            {
                return panel;
            }
            return null;
        }


        /// <summary>
        /// 解析UIPanelType.json页面对应的面板
        /// json解析规则定义的类
        /// </summary>
        private void ParseUIPanelTypeJson()
        {
            //1、初始化容器-字典，解析出的键值对存在字典的键值对
            panelPathDict = new Dictionary<UIPanelType, string>();

            //2、解析json字符串--JsonUtility插件
            //解析规则
            UIPanelTypeJson jsonObject
                //解析json，然后存储在jsonObject里
                //text  .json .txt ，使用TextAsset类型来读取。

                = JsonUtility.FromJson<UIPanelTypeJson>(Resources.Load<TextAsset>("UIPanelType").text);

            //3、默认排除infoList，自定义遍历list.infoList 两个键值对插入容器里
            //有序的，可采用foreach循环
            foreach (UIPanelInfo info in jsonObject.infoList)
            {
                // Dictionary.Add throws if the JSON lists the same panelType twice.
                panelPathDict.Add(info.panelType,info.path);
            }
        }
        
    }
}
