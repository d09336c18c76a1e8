/*
 * Hosts a loading animation whose ProgressAnimation storyboard can be stopped on request, and
 * whose disposal forces a garbage collection instead of releasing any resources of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime;

namespace ProxyMonitor.Control
{
    /// <summary>
    /// LoadingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingAnimation :UserControl,IDisposable
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        public void StopAnimation()
        {
            ((Storyboard)this.Resources["ProgressAnimation"]).Stop();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Collect, wait for queued finalizers, then collect again so that objects freed by
            // those finalizers are reclaimed too; the disposing flag is not read.
            GC.Collect();//强行启动垃圾回收
            GC.WaitForPendingFinalizers();//等待析构排队的完成
            GC.Collect();
        }

        #endregion
    }
}
