/*
 * Renders a page in a hidden WebView2 browser and saves it as a PDF, using one shared instance.
 * Print encodes the address, creates the browser on first use, makes two completion sources,
 * navigates and then waits on the first source. NavigationCompleted waits on the second source,
 * which WebMessageReceived completes when the page posts 'all-images-loaded'. GeneratePdfAsync
 * then prints with settings from SettingProvider and completes the first source. The fields _url,
 * _fileName and the images source belong to the current job, and GeneratePdfAsync clears them when
 * it finishes.
 */
using log4net;
using Microsoft.Web.WebView2.Core;
using Settings;
using Settings.Interfaces;
using FenleNex.Win.SharedDependencies.Utilities.FileSystem;
using System.Reflection;

namespace BusinessLogic.PDF
{
    public class PdfPrinter
    {
        private string _url;
        private string _fileName;
        /// <summary>
        /// Created once by InitializeWebView2Async and reused for every later Print, so its event
        /// handlers are attached only once.
        /// </summary>
        private CoreWebView2Controller _browserController;
        /// <summary>
        /// Win32 message-only parent handle; giving it to the controller keeps the browser off
        /// screen.
        /// </summary>
        private const int HWND_MESSAGE = -3;
        /// <summary>
        /// Print awaits this source, and the handlers complete it with the job's outcome.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource;
        private TaskCompletionSource<bool> _imagesLoadedCompletionSource;

        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static PdfPrinter m_Instance;
        /// <summary>
        /// Creates the instance on first access; all callers share its browser and per-job fields.
        /// </summary>
        public static PdfPrinter Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new PdfPrinter();
                }
                return m_Instance;
            }
        }
        private PdfPrinter()
        {
        }

        private async Task InitializeWebView2Async()
        {
            if (_browserController == null)
            {
                // These Chromium switches let a page opened through a file URI load other local
                // files, such as its images.
                CoreWebView2EnvironmentOptions options = new("--allow-file-access-from-files --allow-universal-access-from-files");
                // The browser's profile and cache go to the folder named in settings.
                var environment = await CoreWebView2Environment.CreateAsync(userDataFolder: SettingProvider.Instance.PdfPrinterCacheFolder, options: options);
                _browserController = await environment.CreateCoreWebView2ControllerAsync(new IntPtr(HWND_MESSAGE));
                
                _browserController.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;

                // Add event handler for web messages
                _browserController.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
            }
        }

        /// <summary>
        /// async void, so exceptions cannot reach Print; every path catches them and completes
        /// _taskCompletionSource instead. The handler suspends until WebMessageReceived completes
        /// the images source, which Print made before navigating, and only then generates the
        /// PDF.
        /// </summary>
        private async void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                if (e.IsSuccess)
                {
                    m_Logger.Debug("Navigation completed successfully, waiting for 'all-images-loaded' message");
                    
                    // Wait for the images loaded message, which may have come already
                    bool imagesLoaded = await _imagesLoadedCompletionSource.Task;
                    
                    if (imagesLoaded)
                    {
                        // Once images are loaded, generate the PDF
                        await GeneratePdfAsync();
                    }
                    else
                    {
                        m_Logger.Error("Failed to receive 'all-images-loaded' message");
                        _taskCompletionSource?.SetResult(false);
                    }
                }
                else
                {
                    m_Logger.Error($"Navigation failed for URL: {_url}");
                    _taskCompletionSource?.SetResult(false);
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception in NavigationCompleted: {ex.Message}");
                _taskCompletionSource?.SetResult(false);
            }
        }

        private void CoreWebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                // Log the received message for debugging
                string message = e.TryGetWebMessageAsString();
                // Every message is logged. Only 'all-images-loaded', matched ordinally and
                // ignoring case, completes the images source, so 'All-Images-Loaded' also counts;
                // any other text changes nothing.
                m_Logger.Debug($"Received message from WebView2: {message}");

                // Check for our specific message indicating all images are loaded
                if (string.Equals(message, "all-images-loaded", StringComparison.OrdinalIgnoreCase))
                {
                    m_Logger.Debug("Received 'all-images-loaded' message, proceeding with PDF generation");
                    // The source exists from Print's navigation on, so a message arriving before
                    // NavigationCompleted is kept; one after GeneratePdfAsync cleared it is
                    // ignored by the null check.
                    _imagesLoadedCompletionSource?.SetResult(true);
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the message completes the images source with false, so
                // NavigationCompleted reports failure instead of waiting.
                m_Logger.Error($"Exception in WebMessageReceived: {ex.Message}");
                _imagesLoadedCompletionSource?.SetResult(false);
            }
        }

        private async Task GeneratePdfAsync()
        {
            try
            {
                m_Logger.Debug($"Starting PDF generation to: {_fileName}");
                
                // Ensure directory exists
                string directory = Path.GetDirectoryName(_fileName);
                // PrintToPdfAsync writes to _fileName, so its folder is created first when it is
                // missing.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                var printSettings = _browserController.CoreWebView2.Environment.CreatePrintSettings();
                var pdfOrientation = SettingProvider.Instance.GetSetting("PDF").GetValue<PDFOrientation>("Orientation");
                // Only LANDSCAPE gives landscape; any other configured value falls back to
                // portrait.
                if (pdfOrientation == PDFOrientation.LANDSCAPE)
                {
                    printSettings.Orientation = CoreWebView2PrintOrientation.Landscape;
                }
                else
                {
                    printSettings.Orientation = CoreWebView2PrintOrientation.Portrait;
                }

                // Optimize print settings for our use case
                printSettings.ScaleFactor = 1.0;
                printSettings.ShouldPrintBackgrounds = true;
                printSettings.ShouldPrintSelectionOnly = false;
                printSettings.ShouldPrintHeaderAndFooter = false;
                // With zero margins and no header or footer, the page content fills the sheet at
                // scale 1.0.
                printSettings.MarginTop = 0;
                printSettings.MarginBottom = 0;
                printSettings.MarginLeft = 0;
                printSettings.MarginRight = 0;
                
                m_Logger.Debug($"PDF orientation set to: {printSettings.Orientation}");

                bool result = await _browserController.CoreWebView2.PrintToPdfAsync(_fileName, printSettings);
                // Success needs both a true result and the file on disk; if either is missing, the
                // job completes with false.
                if (result && File.Exists(_fileName))
                {
                    m_Logger.Debug($"PDF generated successfully: {_fileName}");
                    _taskCompletionSource?.SetResult(true);
                }
                else
                {
                    m_Logger.Error($"Failed to generate PDF or file does not exist: {_fileName}");
                    _taskCompletionSource?.SetResult(false);
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception during PDF generation: {ex.Message}");
                _taskCompletionSource?.SetResult(false);
            }
            finally
            {
                // These fields are cleared on every outcome, so a late images message does nothing
                // and the next Print sets them again.
                _url = null;
                _fileName = null;
                _imagesLoadedCompletionSource = null;
            }
        }

        private string EncodeUrl(string url)
        {
            // Splits at the first '?' so only the path goes through FileFolderHelper and the query
            // is added back unchanged. For 'C:\r\page.html?a=1', 'C:\r\page.html' is converted and
            // '?a=1' is appended. An address without '?' returns only the converted path.
            int questionMarkIndex = url.IndexOf('?');
            string urlWithoutQuery = questionMarkIndex >= 0 ? url.Substring(0, questionMarkIndex) : url;
            string queryString = questionMarkIndex >= 0 ? url.Substring(questionMarkIndex + 1) : string.Empty;
            string encodedUrl = FileFolderHelper.ConvertToFileUriString(urlWithoutQuery);
            return string.IsNullOrEmpty(queryString) ? encodedUrl : $"{encodedUrl}?{queryString}";
        }

        public async Task<bool> Print(string url, string fileName)
        {
            // These lines run before the try, so an exception from EncodeUrl leaves Print instead
            // of being logged and turned into false.
            _url = EncodeUrl(url);
            _fileName = fileName;
            try
            {
                await InitializeWebView2Async();
                _taskCompletionSource = new TaskCompletionSource<bool>();
                // The page may post its images-loaded message before NavigationCompleted.
                _imagesLoadedCompletionSource = new TaskCompletionSource<bool>();
                // Navigation runs after both sources exist, so neither a NavigationCompleted
                // result nor the page's message can be lost. Print returns only when a handler completes that source;
                // if the page never posts 'all-images-loaded', the returned task never finishes.
                _browserController.CoreWebView2.Navigate(_url);
                return await _taskCompletionSource.Task;
            }
            catch (Exception e)
            {
                // Covers failures while creating the browser or starting navigation; the method
                // then returns false.
                m_Logger.Error($"Exception occurred on printing PDF. Message: {e.Message}");
            }
            return false;
        }
    }
}
