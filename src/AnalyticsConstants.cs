/*
 * Defines the string names used for analytics events, grouped into screen names, categories, and
 * per-category action names. Every value is a compile-time constant, so each use is copied into
 * the calling code when it is compiled. The nesting only organizes the names and adds no
 * behaviour. Action groups reuse short strings such as Begin and Finish, so a category and an
 * action name together identify one event.
 */
using System;
using UnityEngine;

public static class AnalyticsConstants {
  /// <summary>
  /// Screen names include PrivacyPolicy and TermView, which have no matching Category or Action
  /// group in this class.
  /// </summary>
  public static class Screen {
    public const string Entry = "Entry";
    public const string Story = "Story";
    public const string TermAgreement = "TermAgreement";
    public const string Tutorial = "Tutorial";
    public const string Main = "Main";
    public const string App = "App";
    public const string PrivacyPolicy = "PrivacyPolicy";
    public const string TermView = "TermViews";
  }
  /// <summary>
  /// The six category strings are identical to the Screen strings of the same name, so a screen and
  /// its category report the same text.
  /// </summary>
  public static class Category {
    public const string Entry = "Entry";
    public const string Story = "Story";
    public const string TermAgreement = "TermAgreement";
    public const string Tutorial = "Tutorial";
    public const string Main = "Main";
    public const string App = "App";
  }
  /// <summary>
  /// Actions are nested by category, and the same string recurs in several groups, so the action
  /// string alone does not tell the groups apart.
  /// </summary>
  public static class Action {
    public static class Main {
      public const string LaunchButNotAcceptedTerm = "LaunchButNotAcceptedTerm";
      public const string Begin = "Begin";
      public const string LevelUpEquipment = "LevelUpEquipment";
      public const string CollectNewType = "CollectNewType";
      public const string AddFeverFromAd = "AddFeverFromAd";
      public const string RecoverCountFromAd = "RecoverCountFromAd";
      public const string GetShareLine = "GetShareLine";
      public const string GetShareTwitter = "GetShareTwitter";
      public const string DetailShareLine = "DetailShareLine";
      public const string DetailShareTwitter = "DetailShareTwitter";
      public const string SendLine = "SendLine";
      public const string RectangleAd = "RectangleAd";
    }
    public static class Story {
      public const string Begin = "Begin";
      public const string Finish = "Finish";
      public const string Skip = "Skip";
    }
    public static class TermAgreement {
      public const string Begin = "Begin";
      public const string Next = "Next";
      /// <summary>
      /// CheckAgree and UncheckAgree are separate actions, one for each direction of the agreement
      /// toggle.
      /// </summary>
      public const string CheckAgree = "CheckAgree";
      public const string UncheckAgree = "UncheckAgree";
      public const string Accept = "Accept";
      public const string AcceptButNotChecked = "AcceptButNotChecked";
      public const string BackKeyFirstPage = "BackKeyFirstPage";
      public const string BackKeySecondPage = "BackKeySecondPage";
    }
    public static class Entry {
      public const string Begin = "Begin";
      public const string Finish = "Finish";
    }
    public static class Tutorial {
      /// <summary>
      /// Main, Tutorial and App each declare LaunchButNotAcceptedTerm with the same value, so that
      /// event can be logged under any of the three categories.
      /// </summary>
      public const string LaunchButNotAcceptedTerm = "LaunchButNotAcceptedTerm";
      public const string Begin = "Begin";
      /// <summary>
      /// Step0 through Step9 give ten separate step names between Begin and Finish.
      /// </summary>
      public const string Step0 = "Step0";
      public const string Step1 = "Step1";
      public const string Step2 = "Step2";
      public const string Step3 = "Step3";
      public const string Step4 = "Step4";
      public const string Step5 = "Step5";
      public const string Step6 = "Step6";
      public const string Step7 = "Step7";
      public const string Step8 = "Step8";
      public const string Step9 = "Step9";
      public const string Finish = "Finish";
    }
    public static class App {
      public const string LaunchButNotAcceptedTerm = "LaunchButNotAcceptedTerm";
      public const string Begin = "Begin";
      public const string Possessions = "Possessions";
      public const string Recommends = "Recommends";
      public const string Set = "Set";
      public const string ShowDemographicWindow = "ShowDemographicWindow";
      public const string RegisterDemographic = "RegisterDemographic";
      public const string ShowNeedPermissionView = "ShowNeedPermissionView";
      public const string CloseOnNeedPermissionView = "CloseOnNeedPermissionView";
      public const string ActivatedPermission = "ActivatedPermission";
    }
  }
}
