/*
 * Shows one GIF, fetched from the Giphy search API and displayed in an embedded web view, for a
 * semicolon-separated list of search words. Setting Value, directly or through ValueProperty,
 * calls InitBySearchWords, which picks one word from the list and hands it to InitBySearchWord.
 * That method requests one result at a stored offset, saves the GIF's size and passes its id to
 * InitById, which loads the embed page. The loading flag, shared by these three methods, makes new
 * searches return early until InitById or a failure clears it. The button raises Pressed and
 * Released only while isClickable is true, and Load resizes the view when AutoScale is set.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LannoTia.Tools;
using BelveVex;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace LannoTia.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class GiphyView : ContentView
  {
    /// <summary>
    /// The word picked last; a button press speaks it.
    /// </summary>
    private string searchWord;
    /// <summary>
    /// The whole semicolon list, kept so Refresh can run the same search again.
    /// </summary>
    private string searchWords;
    private bool disableGiphy;
    /// <summary>
    /// Set when a search starts and cleared in InitById or on failure; while it is set,
    /// InitBySearchWords ignores calls without force.
    /// </summary>
    private bool loading;
    private string labelText;

    public long Height { get; set; }
    public long Width { get; set; }

    private string value = "";
    public string Value
    {
      get => value;
      set
      {
        this.value = value;
        // If this search is still loading, the Refresh below returns at the loading check. If it
        // failed synchronously, loading is cleared, and Refresh retries the same words and
        // advances the rotation counter again.
        InitBySearchWords(value);
        Refresh();
        if (RSPrefs.Debug)
        {
          // Setting LabelText again re-runs its setter, so the label stack and margin match the
          // current text.
          LabelText = labelText;
        }
      }
    }

    private bool clickable = true;
    public bool Clickable
    {
      get => clickable;
      set { clickable = value; GiphyButton.IsVisible = clickable; }
    }

    public bool DisableGiphy
    {
      get => disableGiphy;
      // Only true changes the label color; setting false leaves the dark gray in place.
      set { disableGiphy = value; if (value) { GiphyLabel2.TextColor = Color.DarkGray; } }
    }

    private bool showGiphyWebView = true;
    public bool ShowGiphyWebView
    {
      get => showGiphyWebView;
      set { showGiphyWebView = value; GiphyWebView.IsVisible = value; }
    }

    /// <summary>
    /// Unlike clickable, which hides the button, this flag gates the press events, the click sound
    /// and the animation.
    /// </summary>
    private bool isClickable = true;
    /// <summary>
    /// To enable and disable the clickable property.
    /// </summary>
    public bool IsClickable
    {
      get => isClickable;
      set { isClickable = value; }
    }

    public void SetColor(Color color)
    {
      GiphyLabel2Stack.BackgroundColor = color;
      BGFontAwesomeLabel.TextColor = color;
      BubbleText.TextColor = color;
    }

    public void SetTextColor(Color color)
    {
      GiphyLabel2.TextColor = color;
    }

    /// <summary>
    /// Fades whichever element is showing, the web view container or Background, out over 100 ms
    /// and back in over 400 ms. force skips the isClickable check.
    /// </summary>
    private async Task PressAnimation(bool force = false)
    {
      if (!isClickable && !force) { return; }
      try
      {
        if (GiphyWebViewContentView.IsVisible)
        {
          await GiphyWebViewContentView.FadeTo(0, 100);
        }
        else
        {
          await Background.FadeTo(0, 100);
        }
        if (GiphyWebViewContentView.IsVisible)
        {
          await GiphyWebViewContentView.FadeTo(1, 400);
        }
        else
        {
          await Background.FadeTo(1, 400);
        }
      }
      catch (Exception ex)
      {
        Log.Trace(ex.Message);
      }
    }

    public delegate void GiphyDelegate();

    public event GiphyDelegate Released;

    public event GiphyDelegate Pressed;

    public event GiphyDelegate Load;

    public event GiphyDelegate Error;

    public bool AutoScale { get; set; }

    public string LabelText
    {
      get => labelText;
      set
      {
        // Null or empty text hides the label and drops the 20-unit bottom margin, but labelText
        // keeps its old value.
        if (!string.IsNullOrEmpty(value))
        {
          GiphyLabel2.Text = value;
          labelText = value;
          GiphyLabel2Stack.IsVisible = true;
          GiphyWebViewContentView.Margin = new Thickness(0, 0, 0, 20);
        }
        else
        {
          GiphyLabel2Stack.IsVisible = false;
          GiphyWebViewContentView.Margin = new Thickness(0, 0, 0, 0);
        }
      }
    }

    /// <summary>
    /// Two-way binding. Changes are forwarded to Value, so a bound change starts a new search.
    /// </summary>
    public static readonly BindableProperty ValueProperty =
      BindableProperty.Create(nameof(Value),
        typeof(string),
        typeof(GiphyView),
        defaultValue: "",
        propertyChanged: ValuePropertyChanged, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty LabelTextProperty =
      BindableProperty.Create(nameof(LabelText),
        typeof(string),
        typeof(GiphyView),
        defaultValue: "",
        propertyChanged: LabelTextPropertyChanged, defaultBindingMode: BindingMode.TwoWay);

    private static void LabelTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      ((GiphyView)bindable).LabelText = (string)newValue;
    }

    private static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      ((GiphyView)bindable).Value = (string)newValue;
    }

    public string FAText
    {
      set => BGFontAwesomeLabel.Text = value;
    }

    /// <summary>
    /// Shared by all instances and set once; it locates the embedded logo resource.
    /// </summary>
    public static Assembly assembly;

    public GiphyView()
    {
      InitializeComponent();
      IsClickable = true;
      
      if (assembly == null)
      {
        assembly = GetType().GetTypeInfo().Assembly;
      }

      GiphyLogoImage.Source = ImageSource.FromResource("LannoTia.Data.giphylogo.png", assembly);

      GiphyButton.Released += (e, v) =>
      {
        if (isClickable)
        {
          Released?.Invoke();
        }
      };

      GiphyButton.Pressed += (e, v) =>
      {
        if (isClickable)
        {
          RSSound.Click.Play();
          Pressed?.Invoke();
          _ = PressAnimation();
        }

        // Speaking the word does not depend on isClickable.
        if (searchWord != null)
        {
          RSTTS.Speek(searchWord);
        }
      };

      Load += () =>
      {
        Device.BeginInvokeOnMainThread(() =>
        {
          if (AutoScale)
          {
            try
            {
              // Fits the GIF's aspect ratio to the page width less 40. For example, a page width
              // of 400 gives 360; with Width 200 and Height 150, the height is 150/200*360 = 270.
              var scale = Application.Current.MainPage.Width - 40;
              var height = ((float)Height / (float)Width) * (float)scale;
              this.HeightRequest = height;
              this.MinimumHeightRequest = height;
            }
            catch (Exception)
            {
              // ignored
            }
          }
        });
      };
      // The spinner shown by InitById stays until the embed page has navigated.
      GiphyWebView.Navigated += (e, v) =>
        {
          GiphyWebView.IsVisible = true;
          GiphyWebViewContentView.IsVisible = true;
          GiphyLogoImage.IsVisible = true;
          LoadingAI.IsVisible = false;
        };
      GiphyWebView.Navigating += (e, v) =>
        {
        };
    }

    public void Init(string label, string fa, string searchWords)
    {
      // With the web view hidden, the label and icon are not set either.
      if (!showGiphyWebView) { return; }
      LabelText = label;
      FAText = fa;
      InitBySearchWords(searchWords);
    }

    public void Refresh()
    {
      if (!showGiphyWebView) { return; }
      InitBySearchWords(searchWords);
    }

    private void InitBySearchWords(string searchWords, bool force = false)
    {
      if (!showGiphyWebView) { return; }
      if (loading && !force)
      {
        return;
      }

      loading = true;
      this.searchWords = searchWords;

      if (RSPrefs.Giphy && !RSPrefs.Preview)
      {

        try
        {
          // For example, "cat;dog;fox" with a stored count of 4 gives index 1, "dog", and stores
          // 5. A null list throws on words.Length, and a list with no words divides by zero; both
          // land in the catch and raise Error.
          var words = searchWords?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
          var count = RSPrefs.GetLong("GIFFY" + searchWords, 1);
          var index = count % words.Length;
          RSPrefs.SetValue("GIFFY" + searchWords, count + 1);
          searchWord = words[index];
          InitBySearchWord(searchWord);
        }
        catch (Exception ex)
        {
          Log.Trace(ex.Message);
          Error?.Invoke();
          loading = false;
        }
      }
      else
      {
        // Giphy not allowed or preview mode: everything is hidden and no request is made.
        GiphyWebView.IsVisible = false;
        GiphyWebViewContentView.IsVisible = false;
        GiphyLogoImage.IsVisible = false;
        LoadingAI.IsVisible = false;
      }
    }

    public string BubbleTextString => BubbleText.Text;

    private async void InitBySearchWord(string searchWord)
    {
      if (!showGiphyWebView) { return; }

      BubbleStack.IsVisible = true;
      // Pads short words. Length 5 or less gets four spaces on each side, length 6 gets two,
      // longer words get none, so "cat" becomes "    CAT!    ".
      var start = (searchWord.Length <= 5 ? "  " : "") + (searchWord.Length < 7 ? "  " : "");
      BubbleText.Text = start + searchWord.ToUpper() + "!" + start;
      var key = "GIFFY" + searchWord;
      var offset = RSPrefs.GetLong(key, -1L);
      var max = RSPrefs.GetLong(key + "Max", -1);
      // Without a known result count above 1, or once the offset reaches it, paging restarts. For
      // example, max 10 and stored offset 10 give offset 0 and store 1.
      if (max <= 1 || offset >= max)
      {
        offset = 0;
      }

      RSPrefs.SetValue(key, offset + 1);
      // limit=1 returns a single GIF, so the offset alone chooses which result is shown.
      var res = await HttpTool.getStringFromUrl(
          (Environment.GetEnvironmentVariable("GIPHY_API_URL") ?? "http://api.giphy.com/v1/gifs/search") + "?q=" + HttpUtility.UrlEncode(searchWord) +
          "&api_key=YOUR_GIPHY_API_KEY&limit=1&lang=" + RSPrefs.CurrentLanguage.Get() + "&offset=" + offset.ToString() + "&rating=g");

      if (res == null)
      {
        GiphyWebView.IsVisible = false;
        GiphyWebViewContentView.IsVisible = false;
        GiphyLogoImage.IsVisible = false;
        LoadingAI.IsVisible = false;

        Log.Trace("No valid Giphy response. (No Connection?)");
        Error?.Invoke();
        loading = false;
        return;
      }

      Log.Trace("Giphy request:" + searchWord + "; result: " + res);
      try
      {
        var json = JObject.Parse(res);
        var data = (JArray)json.SelectToken("data");
        if (data.Count == 0)
        {
          Log.Trace("No valid Giphy response. (No Connection?)");
          Error?.Invoke();
          loading = false;
          return;
        }

        var gif = (JObject)data.First;
        var id = (string)gif.SelectToken("id");
        var fixedWidth = (JObject)gif.SelectToken("images").SelectToken("fixed_width");
        // Saved for the AutoScale calculation in the Load handler.
        Width = (long)fixedWidth.GetValue("width");
        Height = (long)fixedWidth.GetValue("height");
        InitById(id);

        var pagination = (JObject)json.SelectToken("pagination");
        var count = (long)pagination.GetValue("total_count");
        // Large totals are cut to a tenth, for example 2500 to 250, which narrows the offset
        // range; 80 stays 80.
        if (count > 100)
        {
          count = count / 10;
        }

        RSPrefs.SetValue(key + "Max", count);
        // InitById only queues its work on the main thread, so Load may run before the page is
        // set.
        Load?.Invoke();
      }
      catch (Exception ex)
      {
        // A reply of another shape is taken as one without data.
        Log.Trace(ex.Message);
        Error?.Invoke();
        loading = false;
      }
    }

    public async void InitById(string id)
    {
      if (!showGiphyWebView) { return; }

      // loading is cleared here, before the page finishes, so a new search can start while this
      // one still shows the spinner.
      Device.BeginInvokeOnMainThread(() =>
      {
        GiphyWebView.IsVisible = false;
        GiphyWebViewContentView.IsVisible = false;
        GiphyLogoImage.IsVisible = false;
        loading = false;
        LoadingAI.IsVisible = true;
        InvalidateLayout();
        GiphyWebView.Opacity = 1;

        var res = NetworkTools.GetConnection();

        GiphyWebView.BackgroundColor = Color.Transparent;
        var gifPath = "https://giphy.com/embed/" + id;
        GiphyWebView.Source = new UrlWebViewSource { Url = gifPath };

        InvalidateLayout();
      });
    }

    public static async Task<bool> ShowGiphyAgbDialog(Page page)
    {
      // Asks only outside America and while consent is not yet stored.
      if (!await Location.IsAmerica() && !RSPrefs.Giphy)
      {
        // The accept button is labelled GiphyFalse and the cancel button GiphyTrue, so the result
        // is negated: cancel stores true.
        var doIt = !await page.DisplayAlert(AppText.GiphyAgbHead, AppText.GiphyBody, AppText.GiphyFalse, AppText.GiphyTrue);
        RSPrefs.Giphy.Set(doIt);
      }

      // Returns the stored preference, even when no dialog was shown.
      return RSPrefs.Giphy;
    }

  }
}
