/*
 * A behavior for a StackPanel that accepts dropped .exe and .lnk files as app sync settings in
 * AppSyncData.Current, and checks stored settings for missing app files when the panel loads. Drag
 * enter and drag over share one filter, GetDroppedExeFiles, to pick the cursor effect. A drop runs
 * the same filter and passes each path to CreateSyncSet, which fills the first setting with an
 * empty AppPath or else appends a new one, logging either way. On load the saved data is read and
 * settings whose app file is gone are reset and recorded in AppFileNotExistList.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Model;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace PCWidget.View;

public class AppSyncBehavior : Behavior<System.Windows.Controls.StackPanel>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.DragOver += OnDragOver;
        AssociatedObject.DragEnter += OnDragEnter;
        AssociatedObject.Drop += OnDrop;
        AssociatedObject.Loaded += OnAppSyncViewLoaded;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.DragOver -= OnDragOver;
        AssociatedObject.DragEnter -= OnDragEnter;
        AssociatedObject.Drop -= OnDrop;
        AssociatedObject.Loaded -= OnAppSyncViewLoaded;
        base.OnDetaching();
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        // Copy, Move and Link are offered when at least one dropped path passes the filter, None
        // otherwise; marking the event handled keeps this effect.
        if (GetDroppedExeFiles(e).Any())
        {
            e.Effects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
        }
        else
        {
            e.Effects = DragDropEffects.None;
        }
        e.Handled = true;
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
        OnDragOver(sender, e);
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        var paths = GetDroppedExeFiles(e);
        foreach (var path in paths)
        {
            CreateSyncSet(path);
        }
    }

    private void OnAppSyncViewLoaded(object sender, RoutedEventArgs e)
    {
        AppSyncData.Load();
        foreach (var currentAppSync in AppSyncData.Current)
        {
            if (!File.Exists(currentAppSync.AppPath))
            {
                currentAppSync.InitAppSyncView();
                // Entries are compared by AppPath, so a path already in the list is not added a
                // second time.
                if(!AppSyncData.AppFileNotExistList.Any(appSync => appSync.AppPath == currentAppSync.saveData.AppPath))
                {
                    AppSyncData.AppFileNotExistList.Add(new AppSyncSaveData(currentAppSync.saveData));
                }
            }
        }
    }

    private string[] GetDroppedExeFiles(DragEventArgs e)
    {
        var files = new List<string>();
        // Data that is not a file list gives null here and yields an empty array; the extension
        // test ignores case, so "A.EXE" passes.
        var dataPath = e.Data.GetData(DataFormats.FileDrop) as string[];
        if (dataPath != null)
        {
            foreach (var filePath in dataPath)
            {
                if (filePath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || filePath.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
                {
                    files.Add(filePath);
                }
            }
        }
        return files.ToArray();
    }

    private void CreateSyncSet(string appPath)
    {
        // Example: with settings [X, empty, Y], the empty one is reused and the count stays three;
        // with no empty slot, a new setting is appended and the new count is logged.
        var setting = AppSyncData.Current.FirstOrDefault(appSync => string.IsNullOrEmpty(appSync.AppPath));
        if (setting == null)
        {
            AppSyncData.Current.Add(new AppSyncAppSetting(appPath));
            Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "create");
            Logger.Current.ApplicationSetting(Logger.TRIGGER_CHANGING, ApplicationSettingItem.appSyncNum, AppSyncData.Current.Count.ToString());
        }
        else
        {
            Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "change");
            setting.SetAppSync(appPath, null);
        }
    }
}
