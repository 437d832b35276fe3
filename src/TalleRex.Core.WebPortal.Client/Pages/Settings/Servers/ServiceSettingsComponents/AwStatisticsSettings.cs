/*
 * Renders the AWStats settings form inside a spinner wrapper: once the base component supplies a
 * model, an EditForm shows six text inputs, one text area and one checkbox, one for each model
 * property. Each editor gets its value from the model on every render and writes user input
 * straight back into the same model through its ValueChanged callback, so the model always holds
 * the latest edits. The base component supplies Model and IsLoading, and gets the rendered
 * EditForm back through the Form property.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
    /// <summary>
    /// The attribute links this form to the "AWStats" provider key; the settings page looks
    /// components up by that key.
    /// </summary>
    [ServiceSettingsComponent("AWStats")]
    public class AwStatisticsSettings : BaseServiceSettingsComponent<AwStatisticsSettingsUi>
    {
        /// <summary>
        /// The hard-coded sequence numbers must stay unique and in ascending order across the whole
        /// tree; the gaps between editors leave room to add fields without renumbering the rest.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The wrapper is the single root frame at sequence 0; the form and all editors are
            // built inside its ChildContent fragment rather than at the top level.
            builder.OpenComponent<SpinnerWrapper>(0);
            // IsLoading is read while this tree is built, so the wrapper sees the base flag as it
            // was at this render; a later change appears only after this component renders again.
            builder.AddComponentParameter(1, "IsLoading", IsLoading);
            builder.AddComponentParameter(2, "DisplayLabel", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerBuilder =>
            {
                // While the model is null the spinner renders no children, and every model field
                // read below assumes it is set.
                if (Model == null)
                {
                    // Returning here also skips the reference capture further down, so Form is not
                    // assigned during any render where Model is null.
                    return;
                }

                spinnerBuilder.OpenComponent<EditForm>(4);
                // EditForm builds its EditContext around this same instance, so the edits written
                // by the callbacks below are made to the object the form works with, with no copy
                // step.
                spinnerBuilder.AddComponentParameter(5, "Model", Model);
                spinnerBuilder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // Each editor passes the same property both as a For expression, used for the
                    // label and validation messages, and as a Value/ValueChanged pair, so the two
                    // must name the same member.
                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(7);
                    formBuilder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.AwStatsFolder));
                    formBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(10);
                        // Value is read from the model on every render, so after a change the next
                        // render passes the new text back; for example, typing "logs" sets
                        // AwStatsFolder to "logs", and the input then receives "logs" as its
                        // Value.
                        editorBuilder.AddComponentParameter(11, "Value", Model.AwStatsFolder);
                        // Creating the callback with this as the receiver makes Blazor re-render
                        // this component after the assignment, which refreshes the Value passed
                        // above; whatever string the input reports, null included, is stored as it
                        // is.
                        editorBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AwStatsFolder = value));
                        editorBuilder.CloseComponent();
                    }));
                    // Each CloseComponent must pair with the OpenComponent before it; without it,
                    // the editors that follow would be nested inside this one.
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(14);
                    formBuilder.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => Model.BatchFileName));
                    formBuilder.AddComponentParameter(16, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(17);
                        editorBuilder.AddComponentParameter(18, "Value", Model.BatchFileName);
                        // Same pattern as the folder field: the file name is written to the model
                        // on each change, with no check on its form here.
                        editorBuilder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.BatchFileName = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(21);
                    formBuilder.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => Model.BatchLineTemplate));
                    formBuilder.AddComponentParameter(23, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(24);
                        editorBuilder.AddComponentParameter(25, "Value", Model.BatchLineTemplate);
                        editorBuilder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.BatchLineTemplate = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(28);
                    formBuilder.AddComponentParameter(29, "For", (Expression<Func<string>>)(() => Model.ConfigFileName));
                    formBuilder.AddComponentParameter(30, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(31);
                        editorBuilder.AddComponentParameter(32, "Value", Model.ConfigFileName);
                        editorBuilder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ConfigFileName = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(35);
                    formBuilder.AddComponentParameter(36, "For", (Expression<Func<string>>)(() => Model.ConfigFileTemplate));
                    formBuilder.AddComponentParameter(37, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        // The template is edited in a text area because it is multi-line text,
                        // unlike the single-line path and name fields around it.
                        editorBuilder.OpenComponent<TextAreaInput>(38);
                        editorBuilder.AddComponentParameter(39, "Value", Model.ConfigFileTemplate);
                        // The text area reports a string, and each change replaces the whole
                        // ConfigFileTemplate value instead of adding to it.
                        editorBuilder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ConfigFileTemplate = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(42);
                    formBuilder.AddComponentParameter(43, "For", (Expression<Func<string>>)(() => Model.ConfigFileTemplatePath));
                    formBuilder.AddComponentParameter(44, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(45);
                        editorBuilder.AddComponentParameter(46, "Value", Model.ConfigFileTemplatePath);
                        // The template path is held apart from the template text above, and
                        // changing one does not touch the other.
                        editorBuilder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ConfigFileTemplatePath = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    // The checkbox sits in its own form group instead of an EditorWithLabelFor, so
                    // it supplies its own label classes.
                    formBuilder.OpenComponent<FormGroup>(49);
                    formBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<CheckBoxFor<bool>>(51);
                        groupBuilder.AddComponentParameter(52, "LabelClass", "form-label");
                        groupBuilder.AddComponentParameter(53, "Class", "mb-0 mr-2");
                        // The expression is typed bool to match the CheckBoxFor<bool> component
                        // that receives it.
                        groupBuilder.AddComponentParameter(54, "For", (Expression<Func<bool>>)(() => Model.BuildUncLogsPath));
                        groupBuilder.AddComponentParameter(55, "Value", Model.BuildUncLogsPath);
                        // The checked state is assigned to the model as soon as it changes; for
                        // example, unchecking sets BuildUncLogsPath to false before any submit.
                        groupBuilder.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.BuildUncLogsPath = value));
                        groupBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(58);
                    formBuilder.AddComponentParameter(59, "For", (Expression<Func<string>>)(() => Model.StatisticsUrl));
                    formBuilder.AddComponentParameter(60, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<TextInput<string>>(61);
                        editorBuilder.AddComponentParameter(62, "Value", Model.StatisticsUrl);
                        // The URL is stored exactly as typed, and this component does not check
                        // that it is well formed.
                        editorBuilder.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.StatisticsUrl = value));
                        editorBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();
                }));
                // The captured EditForm lets the base component validate and submit this form; it
                // is captured again each time the form is rendered.
                spinnerBuilder.AddComponentReferenceCapture(64, component => Form = (EditForm)component);
                // The reference capture comes just before this close, so it stays inside the
                // EditForm frame it refers to.
                spinnerBuilder.CloseComponent();
            }));
            // Closes the spinner wrapper opened at sequence 0, which ends the single root frame.
            builder.CloseComponent();
        }
    }
}
