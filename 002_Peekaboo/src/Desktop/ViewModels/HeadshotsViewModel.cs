/*
 * Lets the user pick a photo, send it with a style prompt to an OpenAI image edit, show the
 * returned picture and save it. Choose decodes the file into a frozen bitmap and records its path.
 * Generate reads that path again, builds the prompt from Style and Attire, and keeps both the raw
 * bytes and a bitmap of the result. Save writes those raw bytes. The client and model are fetched
 * through delegates on each generate, so settings changes apply without rebuilding the view model.
 * If the view leaves PickPhoto or PickSavePath unset, Choose or Save does nothing.
 */
using System.IO;
using System.Windows.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>Turns an ordinary photo into a professional headshot. See
/// <see cref="Peekaboo.Core.OpenAI.OpenAiClient.EditImageAsync"/> and
/// <see cref="HeadshotStyles"/> for what actually happens.</summary>
public sealed partial class HeadshotsViewModel : ObservableObject
{
    /// <summary>
    /// Called on every generate; a null result means no API key is set, and generation stops with a
    /// message.
    /// </summary>
    private readonly Func<OpenAiClient?> client;
    private readonly Func<string> imageModel;

    public HeadshotsViewModel(Func<OpenAiClient?> client, Func<string> imageModel)
    {
        this.client = client;
        this.imageModel = imageModel;
        // Style defaults to the first entry, so construction throws if HeadshotStyles.All is
        // empty.
        Styles = new List<string>(HeadshotStyles.All.Select(s => s.Name));
        Style = HeadshotStyles.All[0].Name;
        attire = "";
    }

    public IReadOnlyList<string> Styles { get; }

    /// <summary>Returns the chosen picture's path, or null if they backed out.</summary>
    public Func<string?>? PickPhoto { get; set; }

    /// <summary>Returns where to put the finished picture, or null if they backed out.</summary>
    public Func<string?>? PickSavePath { get; set; }

    /// <summary>The picture being turned into a headshot.</summary>
    [ObservableProperty] private string? photoPath;
    [ObservableProperty] private BitmapImage? photo;

    [ObservableProperty] private string style;
    [ObservableProperty] private string attire;

    /// <summary>What came back.</summary>
    [ObservableProperty] private BitmapImage? result;

    /// <summary>
    /// Changing IsWorking re-evaluates CanGenerate, which disables the generate command while a
    /// request runs and so blocks overlapping requests.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(GenerateCommand))]
    private bool isWorking;
    [ObservableProperty] private string? error;
    [ObservableProperty] private string? status;

    /// <summary>The finished picture's bytes, which is what gets saved.</summary>
    private byte[]? resultBytes;

    [RelayCommand]
    private void Choose()
    {
        var path = PickPhoto?.Invoke();
        if (path is null)
        {
            return;
        }
        try
        {
            // Photo is decoded before PhotoPath is assigned, so a file that fails to load leaves
            // the previous path and preview in place.
            Photo = Load(File.ReadAllBytes(path));
            PhotoPath = path;
            Error = null;
        }
        catch (Exception ex) when (ex is IOException or NotSupportedException
                                         or UnauthorizedAccessException or FormatException)
        {
            Error = "Couldn't open that picture: " + ex.Message;
        }
    }

    private bool CanGenerate() => !IsWorking;

    [RelayCommand(CanExecute = nameof(CanGenerate))]
    private async Task GenerateAsync()
    {
        if (PhotoPath is null)
        {
            Error = "Choose a photo of yourself first.";
            return;
        }
        var openAi = client();
        if (openAi is null)
        {
            Error = "Add your OpenAI API key in Settings first.";
            return;
        }

        IsWorking = true;
        Error = null;
        Status = null;
        try
        {
            // The file is read again here rather than reused from Choose, so it reflects the file
            // as it is now.
            var bytes = await File.ReadAllBytesAsync(PhotoPath);
            var model = imageModel();
            // Off the UI thread: this uploads the photo and waits on OpenAI.
            var picture = await Task.Run(() => openAi.EditImageAsync(
                bytes, Path.GetFileName(PhotoPath),
                HeadshotStyles.Prompt(Style, Attire), model, "1024x1024"));
            // The raw bytes are kept beside the bitmap because Save writes exactly these bytes,
            // not a re-encoded image.
            resultBytes = picture;
            Result = Load(picture);
        }
        catch (Exception ex) when (ex is OpenAiException or HttpRequestException
                                       or IOException or TaskCanceledException
                                       or FormatException)
        {
            Error = "Couldn't make the headshot: " + ex.Message;
        }
        finally
        {
            // Runs on success and on failure alike, which re-enables the generate command.
            IsWorking = false;
        }
    }

    [RelayCommand]
    private void Save()
    {
        // There is nothing to save until a generate has succeeded.
        if (resultBytes is null)
        {
            return;
        }
        var path = PickSavePath?.Invoke();
        if (path is null)
        {
            return;
        }
        try
        {
            File.WriteAllBytes(path, resultBytes);
            Status = "Saved " + Path.GetFileName(path);
            Error = null;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            Error = "Couldn't save the headshot: " + ex.Message;
        }
    }

    private static BitmapImage Load(byte[] bytes)
    {
        var image = new BitmapImage();
        image.BeginInit();
        // OnLoad decodes the whole stream during EndInit, so the MemoryStream is not needed
        // afterwards. Freeze then makes the image read-only and usable from other threads.
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.StreamSource = new MemoryStream(bytes);
        image.EndInit();
        image.Freeze();
        return image;
    }
}
