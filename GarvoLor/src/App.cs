/*
 * Starts the WPF application from its own Main: shows a splash image, attaches two global
 * exception handlers, then runs the dispatcher loop. Both handlers share one static flag, so the
 * current device's paused messages are saved only once. Each handler also writes a text log entry
 * and an XML crash record under the Log folder beside the executable. OnStartup makes bound text
 * follow the current culture.
 */
using System;
using FendarenCommon;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Resources;
using System.Globalization;
using GarvoLor.ViewModel;

namespace GarvoLor
{
    public partial class App
    {
        [STAThread]
        public static void Main()
        {
            SplashScreen browserSplash = new SplashScreen("pictrue3.jpg");
            // Passing true closes the splash automatically once the application has finished
            // loading.
            browserSplash.Show(true);
            
            App app = new App();

            // 注册全局未处理异常处理事件
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Both handlers are attached before InitializeComponent and Run, so failures during
            // resource loading and startup are also logged.
            app.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_ThreadException);

            app.InitializeComponent();
            app.Run();
        }

        private static LogHelper exceptionLog = new LogHelper(AppDomain.CurrentDomain.BaseDirectory + "Log\\exceptionLog.txt");
        /// <summary>
        /// Both handlers share this flag, so only the first one to fire saves the device's paused
        /// messages and any later exception skips that step.
        /// </summary>
        private static bool handled = false;
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (!handled)
            {
                handled = true;
                ViewModelLocator.MainStatic.CurDevice?.SaveMessageBlock(ViewModelLocator.MainStatic.CurDevice.PauseMsgList);
            }

            Exception ex = (Exception)e.ExceptionObject;
            // Placeholder {3}, the target site, is printed before {2}, the stack trace, so the
            // values line up with the order of the labels.
            string msg = string.Format("【异常类型】{0}\r\n【异常信息】{1}\r\n【调用方法】{3}\r\n【异常位置】{2} ",
                ex.GetType(), ex.Message, ex.StackTrace, ex.TargetSite);
            exceptionLog.WriteLine(msg);

            XmlSerializerHelper.Save<ErrorRecord>(
                new ErrorRecord
                {
                    AppCrashedFlag = true,
                    ErrorType = ex.GetType().ToString(),
                    ErrorMessage = ex.Message,
                    ErrTimestamp = DateTime.Now.ToString(),
                },
                AppDomain.CurrentDomain.BaseDirectory + "Log\\errRecord.xml",
                false);
        }

        private static void Application_ThreadException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (!handled)
            {
                handled = true;
                ViewModelLocator.MainStatic.CurDevice?.SaveMessageBlock(ViewModelLocator.MainStatic.CurDevice.PauseMsgList);
            }

            // Handled is left unset, so after logging the exception still propagates as unhandled.
            Exception ex = e.Exception;
            string msg = string.Format("【异常类型】{0}\r\n【异常信息】{1}\r\n【调用方法】{3}\r\n【异常位置】{2} ",
                ex.GetType(), ex.Message, ex.StackTrace, ex.TargetSite);
            exceptionLog.WriteLine(msg);

            XmlSerializerHelper.Save<ErrorRecord>(
                new ErrorRecord
                {
                    AppCrashedFlag = true,
                    ErrorType = ex.GetType().ToString(),
                    ErrorMessage = ex.Message,
                    ErrTimestamp = DateTime.Now.ToString(),
                },
                AppDomain.CurrentDomain.BaseDirectory + "Log\\errRecord.xml",
                false);
        }

        /// <summary>
        /// WPF elements default to the en-US language, so bindings would format numbers and dates
        /// in en-US. Overriding the metadata before base.OnStartup creates any window makes every
        /// element use the current culture instead.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            //set the language, at least, for any label with a {Binding ...}
            FrameworkElement.LanguageProperty.OverrideMetadata(
                  typeof(FrameworkElement),
                  new FrameworkPropertyMetadata(
                      XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            base.OnStartup(e);
        }
        /// <summary>
        /// Runs before Main because Main is a static member, so the dispatcher helper captures the
        /// main STA thread's dispatcher.
        /// </summary>
        static App()
        {
            GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
        }
    }

}
