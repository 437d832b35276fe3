/*
 * Generic Blazor base for service settings forms: it loads a service's settings as a flat string
 * dictionary, maps them by reflection onto a new model of type T, and on save validates, turns the
 * model back into strings and sends them. Secret settings travel with a companion flag saying
 * whether the stored secret is kept. Settings holds the stored flags and _useExisting holds the
 * user's choice per secret, and GetUseExisting combines the two. OnInitializedAsync must fill
 * Settings and Model before UpdateSettings runs, and derived components may override BindSettings
 * or GetSettingsDictionary.
 */
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;

public class BaseServiceSettingsComponent<T> : ComponentBase, IBaseServiceSettingsComponent where T : class
{
    public BaseServiceSettingsComponent()
    {
    }
    
    /// <summary>
    /// User choice per secret, keyed by lowercased setting name and compared case-insensitively; a
    /// missing entry means the stored secret is kept.
    /// </summary>
    private readonly Dictionary<string, bool> _useExisting = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// When null, ValidateSettings skips validation and counts it as passed.
    /// </summary>
    protected EditForm Form;

    [Inject]
    protected IServiceController ServiceController { get; set; }

    [Inject]
    protected IJSRuntime JsRuntime { get; set; }

    [Parameter]
    public int ServiceId { get; set; }
    
    [Parameter]
    public int ServerId { get; set; }

    [Parameter]
    public string ProviderEditorControl { get; set; }

    protected T Model { get; set; }

    protected bool IsLoading { get; set; }

    protected Dictionary<string, string> Settings { get; set; }

    /// <summary>
    /// The stored row has the *-IsSet flag set — a secret already exists server-side.
    /// </summary>
    protected bool IsSecretStored(string settingName)
    {
        return Settings != null
            && Settings.TryGetValue(ServiceSettingSecrets.UseExistingKey(settingName), out var flag)
            && ServiceSettingSecrets.IsTrue(flag);
    }

    /// <summary>
    /// Whether the kept row currently applies, i.e. the secret is flagged to be kept.
    /// </summary>
    protected bool GetUseExisting(string settingName)
    {
        // True only if a secret is stored and the user has not chosen otherwise: if stored with no
        // entry, true; if stored with entry false, false; if not stored, always false.
        return IsSecretStored(settingName)
            && (!_useExisting.TryGetValue(settingName, out var useExisting) || useExisting);
    }

    protected void SetUseExisting(string settingName, bool useExisting)
    {
        _useExisting[settingName] = useExisting;
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            IsLoading = true;
            // A failed load is shown as a toast and leaves Settings null, so BindSettings still
            // creates an empty default model.
            Settings = await ServiceController.GetServiceSettings(ServiceId);

            BindSettings();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally
        {
            IsLoading = false;
        }
    }

    public virtual async Task<bool> UpdateSettings()
    {
        try
        {
            // Failed validation returns false before any request and leaves IsLoading untouched.
            if (!await ValidateSettings())
            {
                return false;
            }

            IsLoading = true;
            var settings = await GetSettingsDictionary();

            await ServiceController.UpdateServiceSettings(ServiceId, settings);
            // Runs only after the update call returns without throwing, so a failed save keeps the
            // local secret state as it was.
            RememberSavedSecrets(settings);

            return true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
            return false;
        }
        finally
        {
            IsLoading = false;
        }
    }

    private async Task<bool> ValidateSettings()
    {
        var isValid = true;

        if (Form != null)
        {
            isValid = await Form.Validate();
        }

        return isValid;
    }

    public virtual void BindSettings()
    {
        // A fresh instance each time, so properties with no stored key keep T's defaults.
        Model = Activator.CreateInstance<T>();

        if (Settings != null)
        {
            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var propertyName = GetPropertyName(propertyInfo);

                if (Settings.TryGetValue(propertyName, out var propertyValue))
                {
                    // Keys are matched by lowercased property name; for example, property
                    // UsersHome reads the key "usershome".
                    propertyInfo.SetValue(Model, ChangeTypeSafe(propertyValue, propertyInfo.PropertyType));
                }
            }
        }
    }

    public virtual Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        var dictionary = new Dictionary<string, string>();

        // Guards against being called before any bind, for example after a failed load.
        Model ??= Activator.CreateInstance<T>();

        var properties = typeof(T).GetProperties();

        foreach (var propertyInfo in properties)
        {
            object propertyValue;

            try
            {
                // A throwing getter or a null reference skips that property instead of aborting
                // the whole save.
                propertyValue = propertyInfo.GetValue(Model);
            }
            catch (TargetInvocationException)
            {
                continue;
            }
            catch (NullReferenceException)
            {
                continue;
            }

            // Null values are left out entirely, so the backend receives no key for them.
            if (propertyValue != null)
            {
                var propertyName = GetPropertyName(propertyInfo);
                // Booleans become "True" or "False", which ChangeTypeSafe parses back on the next
                // load.
                var propertyValueString = propertyValue.ToString();

                if (ServiceSettingSecrets.IsSecret(propertyName))
                {
                    var useExisting = GetUseExisting(propertyName);

                    // The *-IsSet flag states whether the existing secret is kept; it is
                    // never dictated by a leftover form value.
                    dictionary.Add(ServiceSettingSecrets.UseExistingKey(propertyName), useExisting.ToString());

                    // Keeping the existing secret sends an empty value, so no form text replaces
                    // it.
                    propertyValueString = useExisting ? string.Empty : propertyValueString;
                }

                // Add throws on a duplicate key, for example two properties mapping to one
                // lowercased name; UpdateSettings catches this and shows it as a toast.
                dictionary.Add(propertyName, propertyValueString);
            }
        }

        return Task.FromResult(dictionary);
    }

    /// <summary>
    /// Reconcile the form with what the backend reports as stored after a save.
    /// </summary>
    private void RememberSavedSecrets(Dictionary<string, string> saved)
    {
        foreach (var name in saved.Keys.Where(ServiceSettingSecrets.IsSecret).ToList())
        {
            // A secret counts as stored if its flag went out true or a non-empty new value was
            // sent; for example, a new password typed with keep off gives flag "False" and value
            // "pw", which is still stored.
            var storedAfterSave = (saved.TryGetValue(ServiceSettingSecrets.UseExistingKey(name), out var flag)
                                   && ServiceSettingSecrets.IsTrue(flag))
                                  || !string.IsNullOrEmpty(saved[name]); // legacy row without the flag

            Settings[ServiceSettingSecrets.UseExistingKey(name)] = storedAfterSave.ToString();
            // After a save, the form defaults back to keeping whatever is now stored.
            _useExisting[name] = true;

            // Clears the matching string property so the typed secret does not stay in the model
            // after saving.
            typeof(T).GetProperties()
                .FirstOrDefault(x => GetPropertyName(x) == name && x.PropertyType == typeof(string))
                ?.SetValue(Model, string.Empty);
        }
    }

    private static object ChangeTypeSafe(string propertyValue, Type propertyType)
    {
        try
        {
            // Nullable types convert to their underlying type, so "5" becomes 5 for an int?
            // property.
            propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            return Convert.ChangeType(propertyValue, propertyType, CultureInfo.InvariantCulture);
        }
        catch
        {
            // On failure, value types get their default and reference types get null; for example,
            // "abc" for int gives 0 and "1" for bool gives false.
            if (propertyType.IsValueType)
            {
                return Activator.CreateInstance(propertyType);
            }

            return null;
        }
    }

    /// <summary>
    /// Checks whether current settings is for BRILALIN or for SpamExperts.
    /// </summary>
    /// <param name="provider">The string value of BRILALIN or SpamExperts.</param>
    /// <returns>True or False.</returns>
    protected bool IsSettingsProvider(string provider)
    {
        // Exact, case-sensitive comparison against the provider editor control parameter.
        return string.Equals(ProviderEditorControl, provider, StringComparison.InvariantCulture);
    }

    /// <summary>
    /// Checks if the property has an attribute that defines its name in plesk database (SettingName). If the attribute is not found, then the property name is used.<br></br>
    /// The result is setted to lowercase because the database is not case sensitive, this avoid crash on linux hosts.
    /// </summary>
    /// <param name="propertyInfo"></param>
    /// <returns></returns>
    private string GetPropertyName(PropertyInfo propertyInfo)
    {
        var attribute = propertyInfo.GetCustomAttribute<ServiceSettingsPropertyNameAttribute>(true);

        // The attribute name wins over the property name, and both are lowercased before use as
        // keys.
        return (attribute != null ? attribute.Name : propertyInfo.Name).ToLowerInvariant();
    }
}
