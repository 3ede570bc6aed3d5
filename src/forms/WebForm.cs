using System;
using System.Net;
using System.Windows.Forms;
using appupdatercore.utility;

namespace appupdater.forms
{
    public partial class WebForm : Form
    {
        private delegate void NavigateHandler(string url);
        private readonly NavigateHandler Navigate;

        public WebForm() {
            InitializeComponent();
            // The form stays hidden until the first document finishes loading.
            Hide();

            if ( CustomerFileSupport.IsRTLLanguage ) {
                RightToLeft         = RightToLeft.Yes;
                RightToLeftLayout   = true;
            }
            //	We don't know the target is a web form so must asyncify
            Navigate                                        += OnNavigate;
            webBrowser.DocumentCompleted                    += webBrowser_DocumentCompleted;
        }

        void webBrowser_DocumentCompleted( object sender, WebBrowserDocumentCompletedEventArgs e ) {
            Logger.Instance.Info( "WebForm, document_complete for url = " + e.Url );
            Show();
        }

        public void Init( string title, string firstChoiceUrl, string secondChoiceUrl ) {

            Logger.Instance.Info( "WebForm, title = " + title + ", firstChoiceUrl = " + firstChoiceUrl + ", secondChoiceUrl = " + secondChoiceUrl );

            Text = title;

            // When both addresses are the same there is nothing to choose between, so no probe
            // request is made.
            if ( firstChoiceUrl == secondChoiceUrl ) {
                OnNavigate( firstChoiceUrl );
            }
            else {
                // The probe runs on a pool thread so that a slow or unreachable server does not
                // block the UI. The window handle is made first, on this thread, so that the
                // probe's InvokeRequired sees it and navigates back on this thread.
                if ( !IsHandleCreated ) {
                    CreateHandle();
                }
                System.Threading.ThreadPool.QueueUserWorkItem( s => DetermineContent( firstChoiceUrl, secondChoiceUrl ) );
            }
        }
        
        private void OnNavigate( string url) {
            webBrowser.Navigate( url );
        }

        private void DetermineContent( string firstChoiceUrl, string secondChoiceUrl ) {
            try {
                var url = String.Empty;
                try {
                    WebRequest  request = WebRequest.Create( firstChoiceUrl );
                    using ( var response = (HttpWebResponse) request.GetResponse() ) {
                        // A non-OK status, any exception, or a non-HTTP address that fails the
                        // cast all fall back to the second address.
                        url = response.StatusCode == HttpStatusCode.OK
                                  ? firstChoiceUrl
                                  : secondChoiceUrl;
                    }
                }
                catch {
                    url = secondChoiceUrl;
                }
                // The WebBrowser must be driven from the thread that created it.
                if ( InvokeRequired ) {
                    Invoke( Navigate, url );
                }
                else {
                    Navigate( url );
                }
            }
            catch ( Exception e) {
                // Errors are logged here because an exception left unhandled on a pool thread
                // would end the process.
                Logger.Instance.Error( "WebForm " + e );
            }
        }
    }
}
