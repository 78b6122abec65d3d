/*
 * Decides whether an add-in may run under its activation or trial state, and when to show the
 * buy-now dialog. The overloads without a mode create an AdxThreadInfo in a using block and call
 * Execute(threadInfo, out). That method allows any activated copy or any trial with at least one
 * day left. An expired trial gets the buy-now dialog, and single add-ins also get the about form.
 * The mode-based Execute skips the check for SuccessfulRun. Otherwise shouldShowBuyNow chooses a
 * prompt schedule from the trial days left, the dialogue mode and the daily counters in
 * DisplayModeParameters, and the result is true only when the buy-now form returns OK.
 */
using System;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.Forms;
using ObroVik.AddIns.Templates;
using AddIns.Templates.Statistic;
using ObdelixThreadInfo = ObroVik.AddIns.Common.AdxThreadInfo;
using ObdelixThreadInfoProperties = ObroVik.AddIns.Common.AdxThreadInfoProperties;
using ObdelixThreadInfoCheck = ObroVik.AddIns.Common.AdxThreadInfoCheck;
using obdelixRangeUtils = ObroVik.AddIns.XL.adxRangeUtils;

namespace ObroVik.AddIns.Common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AdxThreadInfoCheck
    {
        public enum DialogueMode
        {
            StartExcel,
            /// <summary>
            /// Passing SuccessfulRun makes the mode-based Execute return true before any license
            /// check.
            /// </summary>
            SuccessfulRun,
            /// <summary>
            /// Execute(threadInfo, out) uses this mode for expired trials. On trial days 5 to 3 it
            /// is also the mode that raises the miss counter.
            /// </summary>
            StartAddins,
            // What the add-in passes at the first workbook activation of a session: the start-of-Excel schedule.
            Default = StartExcel
        }

        private bool boIsCollection;

        /// <summary>
        /// Trial days below this, meaning 0 or negative, count as expired. For example, TrialDays 0
        /// takes the expired branch and TrialDays 1 runs freely.
        /// </summary>
        private int TRIAL_MIN_DAYS_LEFT = 1;

        public AdxThreadInfoCheck(bool isCollection)
        {
            boIsCollection = isCollection;
        }

        /// <summary>
        /// Trial days and activation are read before the using block disposes threadInfo. Errors
        /// while recording statistics are swallowed, so they never change the returned result.
        /// </summary>
        public bool Execute(ObdelixThreadInfoProperties threadInfoProperties, Statistic statistic)
        {
            bool res = false;
            using (ObdelixThreadInfo threadInfo = new ObdelixThreadInfo(threadInfoProperties))
            {
                res = Execute(threadInfo);
                if (statistic != null)
                {
                    try
                    {
                        statistic.Activated = threadInfo.ActivatedVersion;
                        statistic.TrialDays = threadInfo.TrialDays;
                        statistic.Save();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return res;    
        }

        /// <summary>
        /// Schedule for single add-ins. Editing a cell or a sheet name suppresses the prompt,
        /// StartAlways shows it except at zero days on StartAddins, and otherwise the trial days
        /// left choose the case.
        /// </summary>
        private bool shouldShowBuyNowSingle(DialogueMode mode, int trialDays, DisplayModeParameters param, ObdelixThreadInfoProperties properties)
        {
            if (obdelixRangeUtils.IsEditingCell)
                return false;
            if (obdelixRangeUtils.IsEditingSheetName)
                return false;
            switch (param.StartAlways)
            {
                case true:
                    {
                        // With StartAlways set, the prompt shows for any days count, including
                        // negative ones, except 0 on StartAddins.
                        if (trialDays == 0 && mode == DialogueMode.StartAddins)
                            return false;
                        return true;
                    }
            }
            // Negative days never prompt unless StartAlways is set.
            if (trialDays < 0)
                return false;

            switch (trialDays)
            {
                case 7:
                    return false;
                case 6:
                    {
                        // At 6 days, only the first StartExcel of the day, when CountOnStartToday
                        // is 0, prompts.
                        if (mode == DialogueMode.StartExcel && param.CountOnStartToday == 0)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                case 5:
                case 4:
                case 3:
                    {
                        if (mode == DialogueMode.StartExcel && param.CountOnStartToday == 0)
                        {
                            return true;
                        }
                        if (mode == DialogueMode.StartAddins)
                        {
                            // Example: with CountOnButtonToday 0, four StartAddins calls raise the
                            // miss counter from 0 to 4 without a prompt, and the fifth call shows
                            // it.
                            if (param.CountOnButtonToday < 2 && param.CountNotShownOnButtonToday >= 4)
                                return true;
                            // Raised only on StartAddins when the prompt is not shown; this method
                            // never resets it.
                            param.CountNotShownOnButtonToday++;
                        }
                        return false;
                    }
                // With one or two days left, every mode prompts.
                case 2:
                case 1:
                    return true;
                case 0:
                    // At zero days no prompt is shown here; on StartExcel, FormBuyNow.TryGetParams
                    // is called with the properties and the days count.
                    if (mode == DialogueMode.StartExcel)
                        FormBuyNow.TryGetParams(properties, trialDays);
                    return false;
            }
            // Days above 7, for example 10, reach no case and do not prompt.
            return false;
        }

        private bool shouldShowBuyNow(DialogueMode mode, int trialDays, DisplayModeParameters param, ObdelixThreadInfoProperties properties)
        {
            // Non-collection products use the 7-day schedule above. Collections use this 14-day
            // schedule, with the same guards, StartAlways rule, and cases 5 to 0.
            if (!properties.IsCollection)
            {
                return shouldShowBuyNowSingle(mode, trialDays, param, properties);
            }
            if (obdelixRangeUtils.IsEditingCell)
                return false;
            if (obdelixRangeUtils.IsEditingSheetName)
                return false;
            switch (param.StartAlways)
            {
                case true:
                    {
                        if (trialDays == 0 && mode == DialogueMode.StartAddins)
                            return false;
                        return true;
                    }
            }
            if (trialDays < 0)
                return false;
            switch (trialDays)
            {
                case 14:
                    return false;
                case 13:
                case 12:
                case 11:
                case 10:
                case 9:
                case 8:
                case 7:
                // From 13 down to 6 days, a collection prompts only on the first StartExcel of the
                // day.
                case 6:
                    {
                        if (mode == DialogueMode.StartExcel && param.CountOnStartToday == 0)
                        {
                            return true;
                        }
                        return false;
                    }
                case 5:
                case 4:
                case 3:
                    {
                        if (mode == DialogueMode.StartExcel && param.CountOnStartToday == 0)
                        {
                            return true;
                        }
                        if (mode == DialogueMode.StartAddins)
                        {
                            if (param.CountOnButtonToday < 2 && param.CountNotShownOnButtonToday >= 4)
                                return true;
                            param.CountNotShownOnButtonToday++;
                        }
                        return false;
                    }
                case 2:
                case 1:
                    return true;
                case 0:
                    if (mode == DialogueMode.StartExcel)
                        FormBuyNow.TryGetParams(properties, trialDays);
                    return false;
            }
            // Days above 14 fall through without prompting.
            return false;
        }

        public bool Execute(ObdelixThreadInfoProperties threadInfoProperties, DialogueMode mode, DisplayModeParameters param)
        {
            bool res = false;
            // SuccessfulRun returns true without building thread info or reading the license.
            if (DialogueMode.SuccessfulRun == mode)
                return true;

            using (ObdelixThreadInfo threadInfo = new ObdelixThreadInfo(threadInfoProperties))
            {
                if (threadInfo.ActivatedVersion)
                {
                    res = true;
                    return res;
                }
                // An unactivated copy returns true only when the schedule calls for a prompt and
                // the buy-now form returns OK. Otherwise it returns false.
                if (shouldShowBuyNow(mode, threadInfo.TrialDays, param, threadInfoProperties))
                {
                    if (threadInfo.ShowBuyNow(mode, param) == System.Windows.Forms.DialogResult.OK)
                        res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Same check as Execute(threadInfo), but this overload owns the thread info and disposes
        /// it afterwards.
        /// </summary>
        public bool Execute(ObdelixThreadInfoProperties threadInfoProperties)
        {
            bool res = false;

            using (ObdelixThreadInfo threadInfo = new ObdelixThreadInfo(threadInfoProperties))
            {
                res = Execute(threadInfo);                
            }
            
            return res;
        }

        /// <summary>
        /// Проверка состояния запуска. 
        /// Возвращает true, если можно запускать
        /// </summary>
        public bool Execute(ObdelixThreadInfo threadInfo)
        {
            bool isShowTrial;
            // The isShowTrial flag is discarded; callers get only the permission to run.
            return Execute(threadInfo, out isShowTrial);
            
        }

        public bool Execute(ObdelixThreadInfo threadInfo, out bool isShowTrial)
        {
            bool res = false;
            isShowTrial = false;
            // An activated copy runs with no dialog, and isShowTrial stays false.
            if (threadInfo.ActivatedVersion)
            {
                res = true;
            }
            else if (threadInfo.TrialDays < TRIAL_MIN_DAYS_LEFT)
            {
                // For collections the buy-now result is ignored, so res stays false and an expired
                // collection cannot run.
                if (threadInfo.Properties.IsCollection)
                {
                    threadInfo.ShowBuyNow(ObdelixThreadInfoCheck.DialogueMode.StartAddins, DisplayModeParameters.Instance, false);
                }
                else
                {
                    threadInfo.ShowBuyNow(ObdelixThreadInfoCheck.DialogueMode.StartAddins, DisplayModeParameters.Instance, false);
                    // A single add-in runs when the about form returns OK.
                    if (threadInfo.ShowAboutForm(false) == System.Windows.Forms.DialogResult.OK)
                    {
                        res = true;
                    }
                    else
                    {
                        // Otherwise activation is read again after both dialogs, and the run is
                        // allowed only if the copy is both registered and activated.
                        if (threadInfo.RegisteredVersion && threadInfo.ActivatedVersion)
                        {
                            res = true;
                        }
                    }
                }
                // isShowTrial is set only on this expired path.
                isShowTrial = true;
            }
            else
            {
                // One or more trial days left allows the run with no dialog.
                res = true;
            }
            return res;
        }
    }
}
