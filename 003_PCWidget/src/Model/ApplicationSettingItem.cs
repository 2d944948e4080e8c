/*
 * Setting IDs keep the category in bits 16–30: appAutoStart 0x10001 & CategoryMask gives
 * appPcStart.
 */
using System;

namespace PCWidget.Model
{
    [Flags]
    public enum ApplicationSettingItem
    {
        appSync,
        appSyncNum,

        // General
        appPcStart = 0x0001_0000,
        appAutoStart,

        // bit mask
        CategoryMask = 0x7fff_0000

    }

}
