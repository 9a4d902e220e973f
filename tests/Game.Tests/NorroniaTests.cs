using System.IO;
using NORRONIA;
using UnityEngine;
using UT_UI;
using Xunit;

namespace Game.Tests
{
    // The behaviour-tree editor as the tool menu opens it: a tree built with its buttons saves to
    // xml, loads back equal, and runs to the status its nodes give.
    public class NorroniaTests : WorldTest
    {
        static void Frames(params string[] presses)
        {
            foreach (string press in presses)
            {
                if (press.Length > 0)
                {
                    GUIRecord.Press(press);
                }
                GUIRecord.Begin();
                UIWindow.OnGUI();
                GUIRecord.End();
            }
        }

        static string Status()
        {
            Frames("");
            return GUIRecord.Last.Find("行为树编辑器").controls.Find(c => c.text != null && c.text.StartsWith("状态:")).text;
        }

        [Fact]
        public void TreeBuiltInEditorSavesLoadsBackEqualAndRunsAsItsNodesSay()
        {
            UIWindow.Responed<GraphWindow>((int)WND_ID.WND_GRAPH, "行为树编辑器", 240, 600);
            GUIRecord.Type("名称", "NorroniaTest");
            // A sequence holding a wait task whose "not" decorator reads the bool variable.
            Frames("新建", "+float", "+bool", "组合/顺序", "任务/等待", "装饰/逻辑/非", "选择", "保存", "确定");
            string file = GraphWindow.treeFolder + "NorroniaTest.xml";
            string copy = Path.GetTempFileName();
            try
            {
                string saved = File.ReadAllText(file);
                Assert.Contains("<NSequence", saved);
                Assert.Contains("<NNot name=\"非", saved);
                Assert.Contains("arg=\"var_1\"", saved);

                NBehaviorTree loaded = NBehaviorTree.Load(file);
                Assert.IsType<NWait>(loaded.children[0].children[0]);
                loaded.Save(copy);
                Assert.Equal(saved, File.ReadAllText(copy));

                Frames("运行", "");
                Assert.Equal("状态:Succeeded", Status());

                // The bool turns true: "not" fails the task before it starts, and the sequence.
                Frames("bool", "运行", "");
                Assert.Equal("状态:Failed", Status());
            }
            finally
            {
                File.Delete(file);
                File.Delete(copy);
                UIWindow.Hide((int)WND_ID.WND_GRAPH);
            }
        }

        // The first task fails its check before starting, and its check after as well: it tells
        // the selector once, which goes on to the wait.
        [Fact]
        public void PostRepeatRunsTaskAgainUntilItsCountAndSelectorTakesFirstSuccess()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "<NORRONIA><NBehaviorTree name=\"t\" rect=\"0,0,100,50\"><Blackboard><bool key=\"no\" value=\"false\" /></Blackboard>" +
                "<NSelector name=\"s\" rect=\"0,100,100,50\">" +
                "<NAction name=\"a\" rect=\"0,200,100,50\" delayTime=\"\"><Decorators><NAnd name=\"and\" rect=\"0,0,100,50\" prepose=\"true\" arg1=\"no\" arg2=\"no\" />" +
                "<NAnd name=\"and2\" rect=\"0,0,100,50\" prepose=\"false\" arg1=\"no\" arg2=\"no\" /></Decorators></NAction>" +
                "<NWait name=\"w\" rect=\"120,200,100,50\" delayTime=\"\"><Decorators><NRepeat name=\"r\" rect=\"0,0,100,50\" prepose=\"false\" isForever=\"false\" totalTime=\"3\" /></Decorators></NWait>" +
                "</NSelector></NBehaviorTree></NORRONIA>");
            try
            {
                NBehaviorTree tree = NBehaviorTree.Load(file);
                Assert.Equal(EStatus.Running, tree.Play(null));
                Assert.Equal(EStatus.Failed, tree.children[0].children[0].status);

                tree.Update();
                tree.Update();
                Assert.Equal(EStatus.Running, tree.status);
                tree.Update();
                Assert.Equal(EStatus.Succeeded, tree.status);
                Assert.False(tree.isPlay);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
