/*
 * Backs a preferences dialog with two tabs: one for metric thresholds chosen by profile, and one
 * for smell detection switches and thresholds. The constructor loads the stored metric profile
 * into the radio buttons and the stored smell DTO into the checkboxes and sliders. Choosing a
 * metric profile refills the metric sliders from that profile's DTO, and the sliders can be moved
 * only under the custom profile. Each save button turns the current controls into a profile or DTO
 * and passes it to the MetricThresholds or SmellThresholds singleton. It shows and logs any
 * exception, then resets that singleton and closes the dialog.
 */
using System;
using TelteRex.Preferences;
using System.Windows.Controls;
using System.Windows;
using IxteNor;

namespace Wellarex
{
    public partial class Preferences
    {
        /// <summary>
        /// Builds the controls, then fills the metric tab and the smell tab from their stored
        /// settings.
        /// </summary>
        public Preferences()
        {
            // Must run first, because it creates the named controls that every helper below writes
            // to.
            InitializeComponent();
            setRadioButtons();
            initializeSmellTab();
        }

        /// <summary>
        /// Fills the smell tab from the DTO held by the SmellThresholds singleton.
        /// </summary>
        private void initializeSmellTab()
        {
            SmellThresholds sharedInstance = SmellThresholds.getInstance();
            SmellThresholdDTO dto = sharedInstance.getStoredSmellThresholdDTO();
            setSliderValues(dto);

        }

        /// <summary>
        /// Each helper writes its own set of checkboxes or sliders, with no overlap, so their order
        /// does not change the result.
        /// </summary>
        private void setSliderValues(SmellThresholdDTO dto)
        {
            setCheckStatus(dto);
            setAbstractionSmellsSliders(dto);
            setEncapsulationSmellsSliders(dto);
            setModularizationSmellsSlider(dto);
            setHierarchySmellsSlider(dto);
            setImplSmellsSliders(dto);

        }

        /// <summary>
        /// Sets the implementation-smell sliders, each with its own range, for example 10 to 200
        /// for long method and 50 to 200 for long statement.
        /// </summary>
        private void setImplSmellsSliders(SmellThresholdDTO dto)
        {
            // retrieveDTO reads this back cast to int, which truncates, so a slider dragged to
            // 57.6 is saved as 57.
            longMSlider.Value = dto.LNG_MTH_Threshold;
            longMSlider.Minimum = 10;
            longMSlider.Maximum = 200;

            complexMSlider.Value = dto.CMP_MTH_Threshold;
            complexMSlider.Minimum = 1;
            complexMSlider.Maximum = 20;

            parameterSlider.Value = dto.LNG_PL_Threshold;
            parameterSlider.Minimum = 1;
            parameterSlider.Maximum = 10;

            longIdSlider.Value = dto.LNG_ID_Threshold;
            longIdSlider.Minimum = 5;
            longIdSlider.Maximum = 100;

            longStmtSlider.Value = dto.LNG_STMT_Threshold;
            longStmtSlider.Minimum = 50;
            longStmtSlider.Maximum = 200;

            complexCondSlider.Value = dto.CMP_COND_Threshold;
            complexCondSlider.Minimum = 1;
            complexCondSlider.Maximum = 10;


        }

        /// <summary>
        /// Sets the hierarchy-smell sliders. Wide and deep both span 1 to 20, while missing
        /// hierarchy is limited to 2 to 5.
        /// </summary>
        private void setHierarchySmellsSlider(SmellThresholdDTO dto)
        {
            wideSlider.Value = dto.WID_HIE_Threshold;
            wideSlider.Minimum = 1;
            wideSlider.Maximum = 20;

            deepSlider.Value = dto.DEE_HIE_Threshold;
            deepSlider.Minimum = 1;
            deepSlider.Maximum = 20;

            missingHSlider.Value = dto.MIS_HIE_Threshold;
            missingHSlider.Minimum = 2;
            missingHSlider.Maximum = 5;
        }

        /// <summary>
        /// Sets the modularization-smell sliders. Hub and insufficient modularization each have
        /// more than one threshold, and each slider maps to its own DTO field.
        /// </summary>
        private void setModularizationSmellsSlider(SmellThresholdDTO dto)
        {
            // This slider is display-only. It is fixed at 0, disabled, and never read by
            // retrieveDTO, so nothing set here is saved.
            brokenSlider.Value = 0;
            brokenSlider.Minimum = 0;
            brokenSlider.Maximum = 1;
            brokenSlider.IsEnabled = false;

            // brokenSlider2 carries the stored broken-modularization threshold and is the slider
            // that retrieveDTO reads for BRO_MOD_Threshold.
            brokenSlider2.Value = dto.BRO_MOD_Threshold;
            brokenSlider2.Minimum = 0;
            brokenSlider2.Maximum = 20;

            hubSlider.Value = dto.HUB_MOD_Threshold;
            hubSlider.Minimum = 0;
            hubSlider.Maximum = 50;

            hubSlider2.Value = dto.HUB_MOD_Threshold2;
            hubSlider2.Minimum = 0;
            hubSlider2.Maximum = 50;

            insufficientSlider.Value = dto.INS_MOD_Threshold;
            insufficientSlider.Minimum = 5;
            insufficientSlider.Maximum = 50;

            insufficientSlider2.Value = dto.INS_MOD_Threshold2;
            insufficientSlider2.Minimum = 5;
            insufficientSlider2.Maximum = 100;

            // The third insufficient-modularization slider has the widest range on this tab, from
            // 10 to 500.
            insufficientSlider3.Value = dto.INS_MOD_Threshold3;
            insufficientSlider3.Minimum = 10;
            insufficientSlider3.Maximum = 500;

            // Fixed at 1 and disabled, and retrieveDTO never reads it, so cyclic modularization is
            // saved only as the on/off state of its checkbox.
            cyclicSlider.Value = 1;
            cyclicSlider.Minimum = 0;
            cyclicSlider.Maximum = 1;
            cyclicSlider.IsEnabled = false;
        }

        /// <summary>
        /// Sets the encapsulation-smell sliders. Deficient encapsulation has two thresholds, both
        /// from 0 to 10, and unexploited encapsulation has one, from 2 to 5.
        /// </summary>
        private void setEncapsulationSmellsSliders(SmellThresholdDTO dto)
        {
            deficientSlider.Value = dto.DEF_ENC_Threshold;
            deficientSlider.Minimum = 0;
            deficientSlider.Maximum = 10;

            deficientSlider2.Value = dto.DEF_ENC_Threshold2;
            deficientSlider2.Minimum = 0;
            deficientSlider2.Maximum = 10;

            unexploitedSlider.Value = dto.UXP_ENC_Threshold;
            unexploitedSlider.Minimum = 2;
            unexploitedSlider.Maximum = 5;
        }

        /// <summary>
        /// Sets the abstraction-smell sliders, both the editable ones filled from the DTO and the
        /// fixed, disabled ones.
        /// </summary>
        private void setAbstractionSmellsSliders(SmellThresholdDTO dto)
        {

            // The only slider on this tab with a 0 to 1 range. retrieveDTO copies its value
            // without an int cast, so a fraction such as 0.35 is kept.
            multifacetedSlider.Value = dto.MUL_ABS_Threshold;
            multifacetedSlider.Minimum = 0;
            multifacetedSlider.Maximum = 1;

            multifacetedSlider2.Value = dto.MUL_ABS_Threshold2;
            multifacetedSlider2.Minimum = 0;
            multifacetedSlider2.Maximum = 20;

            multifacetedSlider3.Value = dto.MUL_ABS_Threshold3;
            multifacetedSlider3.Minimum = 0;
            multifacetedSlider3.Maximum = 20;

            // unnecessarySlider, imperativeSlider, duplicateSlider and unutilizedSlider are fixed
            // and disabled. retrieveDTO reads only the "2" sliders and multifacetedSlider, so these
            // fixed values never reach the DTO.
            unnecessarySlider.Value = 0;
            unnecessarySlider.Minimum = 0;
            unnecessarySlider.Maximum = 1;
            unnecessarySlider.IsEnabled = false;

            unnecessarySlider2.Value = dto.UNN_ABS_Threshold;
            unnecessarySlider2.Minimum = 0;
            unnecessarySlider2.Maximum = 20;

            imperativeSlider.Value = 1;
            imperativeSlider.Minimum = 0;
            imperativeSlider.Maximum = 1;
            imperativeSlider.IsEnabled = false;

            imperativeSlider2.Value = dto.IMP_ABS_Threshold;
            imperativeSlider2.Minimum = 0;
            imperativeSlider2.Maximum = 200;

            duplicateSlider.Value = 2;
            duplicateSlider.Minimum = 2;
            duplicateSlider.Maximum = 5;
            duplicateSlider.IsEnabled = false;

            duplicateSlider2.Value = dto.DUP_ABS_Threshold;
            duplicateSlider2.Minimum = 5;
            duplicateSlider2.Maximum = 100;

            unutilizedSlider.Value = 0;
            unutilizedSlider.Minimum = 0;
            unutilizedSlider.Maximum = 1;
            unutilizedSlider.IsEnabled = false;


        }

        /// <summary>
        /// Copies each smell's on/off flag into its checkbox. A bool is assigned to the nullable
        /// IsChecked, so no box starts in the indeterminate state.
        /// </summary>
        private void setCheckStatus(SmellThresholdDTO dto)
        {
            unnecessaryAbCheckbox.IsChecked = dto.UNN_ABS;
            imperativeAbCheckbox.IsChecked = dto.IMP_ABS;
            multifacetedAbCheckbox.IsChecked = dto.MUL_ABS;
            unutilizedAbCheckbox.IsChecked = dto.UNUT_ABS;
            duplicateAbCheckbox.IsChecked = dto.DUP_ABS;

            deficientEnCheckbox.IsChecked = dto.DEF_ENC;
            unexploitedEnCheckbox.IsChecked = dto.UXP_ENC;

            brokenMoCheckbox.IsChecked = dto.BRO_MOD;
            hubMoCheckbox.IsChecked = dto.HUB_MOD;
            insufficientMoCheckbox.IsChecked = dto.INS_MOD;
            cyclicMoCheckbox.IsChecked = dto.CYC_MOD;

            wideHiCheckbox.IsChecked = dto.WID_HIE;
            deepHiCheckbox.IsChecked = dto.DEE_HIE;
            // Rebellious, multipath, cyclic, unfactored and broken hierarchy have only a checkbox
            // here, with no threshold slider.
            rebelliousHiCheckbox.IsChecked = dto.REB_HIE;
            multiHiCheckbox.IsChecked = dto.MUL_HIE;
            cyclicHiCheckbox.IsChecked = dto.CYC_HIE;
            unfactoredHiCheckbox.IsChecked = dto.UNF_HIE;
            missingHiCheckbox.IsChecked = dto.MIS_HIE;
            brokenHiCheckbox.IsChecked = dto.BRO_HIE;

            longMethodCheckbox.IsChecked = dto.LNG_MTH;
            complexMethodCheckbox.IsChecked = dto.CMP_MTH;
            longParameterCheckbox.IsChecked = dto.LNG_PL;
            longIdentifierCheckbox.IsChecked = dto.LNG_ID;
            longStmtCheckbox.IsChecked = dto.LNG_STMT;
            complexCondCheckbox.IsChecked = dto.CMP_COND;
            // The smells from virtual call onward are switches only and have no slider.
            virtualCallCheckbox.IsChecked = dto.VIR_CON;
            emptyCatchCheckbox.IsChecked = dto.EPT_CTCH;
            magicNoCheckbox.IsChecked = dto.MGC_NO;
            duplicateCodeCheckbox.IsChecked = dto.DUP_COD;
            missingDefaultCheckbox.IsChecked = dto.MIS_DEF;
        }


        /// <summary>
        /// Checks the radio button for the stored metric profile and runs that button's handler to
        /// load the matching sliders.
        /// </summary>
        private void setRadioButtons()
        {
            MetricThresholds sharedInstance = MetricThresholds.getInstance();
            MetricThresholdProfile profile = sharedInstance.getStoredProfile();
            // A stored value outside these four cases leaves every radio button unchecked and the
            // metric sliders unfilled.
            switch (profile)
            {
                case MetricThresholdProfile.STANDARD:
                    {
                        standardMetrics.IsChecked = true;
                        // Setting IsChecked in code does not raise Click, so the handler is called
                        // directly to load the sliders and set whether the group box is enabled.
                        standardMetrics_Click(standardMetrics, new RoutedEventArgs());
                        break;
                    }
                case MetricThresholdProfile.LENIENT:
                    {
                        lenientMetrics.IsChecked = true;
                        lenientMetrics_Click(lenientMetrics, new RoutedEventArgs());
                        break;
                    }
                case MetricThresholdProfile.STRINGENT:
                    {
                        stringentMetrics.IsChecked = true;
                        stringentMetrics_Click(stringentMetrics, new RoutedEventArgs());
                        break;
                    }
                case MetricThresholdProfile.CUSTOM:
                    {
                        customMetrics.IsChecked = true;
                        customMetrics_Click(customMetrics, new RoutedEventArgs());
                        break;
                    }
            }
        }

        /// <summary>
        /// Loads a metric DTO into the metric sliders, setting each range before the value. The
        /// upper limits vary, for example 20 for PC and 10000 for CLOC.
        /// </summary>
        private void setSliderValues(MetricThresholdDTO dto)
        {

            ccSlider.Minimum = 1;
            ccSlider.Maximum = 100;
            ccSlider.Value = dto.CC;

            ditSlider.Minimum = 1;
            ditSlider.Maximum = 50;
            ditSlider.Value = dto.DIT;

            faninSlider.Minimum = 1;
            faninSlider.Maximum = 100;
            faninSlider.Value = dto.FANIN;

            fanoutSlider.Minimum = 1;
            fanoutSlider.Maximum = 100;
            fanoutSlider.Value = dto.FANOUT;

            lcomSlider.Minimum = 0;
            lcomSlider.Maximum = 1;
            lcomSlider.Value = dto.LCOM;
            // LCOM is the only fractional metric, and a 0.05 step over 0 to 1 gives 21 tick
            // positions.
            lcomSlider.TickFrequency = 0.05;

            mlocSlider.Minimum = 1;
            mlocSlider.Maximum = 1000;
            mlocSlider.Value = dto.MLOC;

            clocSlider.Minimum = 1;
            clocSlider.Maximum = 10000;
            clocSlider.Value = dto.CLOC;

            ncSlider.Minimum = 1;
            ncSlider.Maximum = 50;
            ncSlider.Value = dto.NC;

            nofSlider.Minimum = 1;
            nofSlider.Maximum = 100;
            nofSlider.Value = dto.NOF;

            nomSlider.Minimum = 1;
            nomSlider.Maximum = 100;
            nomSlider.Value = dto.NOM;

            nopfSlider.Minimum = 1;
            nopfSlider.Maximum = 100;
            nopfSlider.Value = dto.NOPF;

            nopmSlider.Minimum = 1;
            nopmSlider.Maximum = 100;
            nopmSlider.Value = dto.NOPM;

            nopSlider.Minimum = 1;
            nopSlider.Maximum = 100;
            nopSlider.Value = dto.NOP;

            pcSlider.Minimum = 1;
            pcSlider.Maximum = 20;
            pcSlider.Value = dto.PC;

            wmcSlider.Minimum = 1;
            wmcSlider.Maximum = 1000;
            wmcSlider.Value = dto.WMC;
        }

        /// <summary>
        /// A preset profile shows its values with the group box disabled, so they can be viewed but
        /// not edited. The stringent and lenient handlers follow the same pattern, each with its
        /// own DTO.
        /// </summary>
        private void standardMetrics_Click(object sender, RoutedEventArgs e)
        {
            metricsGroupbox.IsEnabled = false;
            MetricThresholds sharedInstance = MetricThresholds.getInstance();
            MetricThresholdDTO dto = sharedInstance.getStandardMetricThresholdDTO();
            setSliderValues(dto);
        }

        private void stringentMetrics_Click(object sender, RoutedEventArgs e)
        {
            metricsGroupbox.IsEnabled = false;
            MetricThresholds sharedInstance = MetricThresholds.getInstance();
            MetricThresholdDTO dto = sharedInstance.getStringentMetricThresholdDTO();
            setSliderValues(dto);
        }

        private void lenientMetrics_Click(object sender, RoutedEventArgs e)
        {

            metricsGroupbox.IsEnabled = false;
            MetricThresholds sharedInstance = MetricThresholds.getInstance();
            MetricThresholdDTO dto = sharedInstance.getLenientMetricThresholdDTO();
            setSliderValues(dto);
        }

        /// <summary>
        /// Enables the sliders and reloads the stored custom DTO. Switching away and back to custom
        /// therefore discards any slider moves that were not saved.
        /// </summary>
        private void customMetrics_Click(object sender, RoutedEventArgs e)
        {
            metricsGroupbox.IsEnabled = true;
            MetricThresholds sharedInstance = MetricThresholds.getInstance();
            MetricThresholdDTO dto = sharedInstance.getCustomMetricThresholdDTO();
            setSliderValues(dto);
        }

        /// <summary>
        /// Saves the selected metric profile, reports any failure, and then always resets the
        /// singleton and closes the dialog.
        /// </summary>
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            MetricThresholds sharedInstance = MetricThresholds.getInstance();
            MetricThresholdProfile profileToSave = getSelectedProfile();
            try
            {
                // Only the custom profile sends slider values. A preset is saved by its profile
                // value alone.
                if (profileToSave.Equals(MetricThresholdProfile.CUSTOM))
                {
                    MetricThresholdDTO newUserDTO = getDTOFromUserSelectedValues();
                    sharedInstance.saveMetricThresholds(MetricThresholdProfile.CUSTOM, newUserDTO);
                }
                else
                {
                    sharedInstance.saveMetricThresholds(profileToSave);
                }
            }
            catch (System.IO.IOException exception)
            {
                // MessageBox.Show is modal, so the user must dismiss the error before the dialog
                // goes on to close.
                MessageBox.Show("The application could not save the specified user settings.\n" + exception.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.getInstance().log("The application could not save the specified user settings.\n" + exception.Message);
            }
            catch (Exception exception)
            {
                MessageBox.Show("The application could not save the specified user settings.\n" + exception.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.getInstance().log("The application could not save the specified user settings.\n" + exception.Message);
            }
            // Runs after both success and failure, so the dialog closes even when the save threw
            // an exception.
            MetricThresholds.resetInstance();
            this.Close();
        }

        /// <summary>
        /// Checks custom, then stringent, then lenient, and returns STANDARD when none of these is
        /// checked.
        /// </summary>
        private MetricThresholdProfile getSelectedProfile()
        {
            if (customMetrics.IsChecked == true && customMetrics.IsChecked == true)
            {
                return MetricThresholdProfile.CUSTOM;
            }
            else if (stringentMetrics.IsChecked == true && stringentMetrics.IsChecked == true)
            {
                return MetricThresholdProfile.STRINGENT;
            }
            else if (lenientMetrics.IsChecked == true && lenientMetrics.IsChecked == true)
            {
                return MetricThresholdProfile.LENIENT;
            }
            else
            {
                return MetricThresholdProfile.STANDARD;
            }
        }

        /// <summary>
        /// Copies the slider values as doubles with no rounding, unlike the smell DTO, which
        /// truncates most of its values to int.
        /// </summary>
        private MetricThresholdDTO getDTOFromUserSelectedValues()
        {
            return new MetricThresholdDTO
            {
                CC = ccSlider.Value,
                CLOC = clocSlider.Value,
                DIT = ditSlider.Value,
                FANIN = faninSlider.Value,
                FANOUT = fanoutSlider.Value,
                LCOM = lcomSlider.Value,
                MLOC = mlocSlider.Value,
                NC = ncSlider.Value,
                NOF = nofSlider.Value,
                NOM = nomSlider.Value,
                NOP = nopSlider.Value,
                NOPF = nopfSlider.Value,
                NOPM = nopmSlider.Value,
                PC = pcSlider.Value,
                WMC = wmcSlider.Value,

            };
        }

        /// <summary>
        /// Closes the dialog without a save call, so slider and radio button changes are dropped.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// retrieveDTO runs before the try, so the handlers below cover only the save call itself.
        /// </summary>
        private void saveSmellsButton_Click(object sender, RoutedEventArgs e)
        {
            SmellThresholdDTO newUserDTO = retrieveDTO();
            try
            {
                SmellThresholds.getInstance().saveDTO(newUserDTO);
            }
            catch (System.IO.IOException exception)
            {
                MessageBox.Show("The application could not save the specified user settings.\n" + exception.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.getInstance().log("The application could not save the specified user settings.\n" + exception.Message);
            }
            catch (Exception exception)
            {
                MessageBox.Show("The application could not save the specified user settings.\n" + exception.Message, "Wellarex", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.getInstance().log("The application could not save the specified user settings.\n" + exception.Message);
            }

            // Like the metric save, this reset and close happen whether or not the save succeeded.
            SmellThresholds.resetInstance();
            this.Close();
        }

        /// <summary>
        /// Builds a smell DTO from the current controls. Each checkbox passes through isChecked,
        /// and each threshold except MUL_ABS_Threshold is cast to int, which truncates toward zero.
        /// </summary>
        private SmellThresholdDTO retrieveDTO()
        {
            return new SmellThresholdDTO
            {
                UNN_ABS = isChecked(unnecessaryAbCheckbox),
                UNN_ABS_Threshold = (int)unnecessarySlider2.Value,
                IMP_ABS = isChecked(imperativeAbCheckbox),
                IMP_ABS_Threshold = (int)imperativeSlider2.Value,
                MUL_ABS = isChecked(multifacetedAbCheckbox),
                MUL_ABS_Threshold = multifacetedSlider.Value,
                MUL_ABS_Threshold2 = (int)multifacetedSlider2.Value,
                MUL_ABS_Threshold3 = (int)multifacetedSlider3.Value,
                DUP_ABS = isChecked(duplicateAbCheckbox),
                DUP_ABS_Threshold = (int)duplicateSlider2.Value,
                UNUT_ABS = isChecked(unutilizedAbCheckbox),

                DEF_ENC = isChecked(deficientEnCheckbox),
                DEF_ENC_Threshold = (int)deficientSlider.Value,
                DEF_ENC_Threshold2 = (int)deficientSlider2.Value,

                UXP_ENC = isChecked(unexploitedEnCheckbox),
                UXP_ENC_Threshold = (int)unexploitedSlider.Value,

                BRO_MOD = isChecked(brokenMoCheckbox),
                BRO_MOD_Threshold = (int)brokenSlider2.Value,
                CYC_MOD = isChecked(cyclicMoCheckbox),
                HUB_MOD = isChecked(hubMoCheckbox),
                HUB_MOD_Threshold = (int)hubSlider.Value,
                HUB_MOD_Threshold2 = (int)hubSlider2.Value,
                INS_MOD = isChecked(insufficientMoCheckbox),
                INS_MOD_Threshold = (int)insufficientSlider.Value,
                INS_MOD_Threshold2 = (int)insufficientSlider2.Value,
                INS_MOD_Threshold3 = (int)insufficientSlider3.Value,

                WID_HIE = isChecked(wideHiCheckbox),
                WID_HIE_Threshold = (int)wideSlider.Value,
                DEE_HIE = isChecked(deepHiCheckbox),
                DEE_HIE_Threshold = (int)deepSlider.Value,
                CYC_HIE = isChecked(cyclicHiCheckbox),
                REB_HIE = isChecked(rebelliousHiCheckbox),
                MUL_HIE = isChecked(multiHiCheckbox),
                UNF_HIE = isChecked(unfactoredHiCheckbox),
                MIS_HIE = isChecked(missingHiCheckbox),
                MIS_HIE_Threshold = (int)missingHSlider.Value,
                BRO_HIE = isChecked(brokenHiCheckbox),

                LNG_MTH = isChecked(longMethodCheckbox),
                LNG_MTH_Threshold = (int)longMSlider.Value,
                CMP_MTH = isChecked(complexMethodCheckbox),
                CMP_MTH_Threshold = (int)complexMSlider.Value,
                LNG_PL = isChecked(longParameterCheckbox),
                LNG_PL_Threshold = (int)parameterSlider.Value,
                LNG_ID = isChecked(longIdentifierCheckbox),
                LNG_ID_Threshold = (int)longIdSlider.Value,
                LNG_STMT = isChecked(longStmtCheckbox),
                LNG_STMT_Threshold = (int)longStmtSlider.Value,
                CMP_COND = isChecked(complexCondCheckbox),
                CMP_COND_Threshold = (int)complexCondSlider.Value,
                VIR_CON = isChecked(virtualCallCheckbox),
                EPT_CTCH = isChecked(emptyCatchCheckbox),
                MGC_NO = isChecked(magicNoCheckbox),
                DUP_COD = isChecked(duplicateCodeCheckbox),
                MIS_DEF = isChecked(missingDefaultCheckbox)

            };
        }

        /// <summary>
        /// Turns the nullable IsChecked into a plain bool, so an indeterminate (null) box counts as
        /// unchecked.
        /// </summary>
        private Boolean isChecked(CheckBox checkbox)
        {
            if (checkbox.IsChecked == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the smell tab without building or saving a DTO, so changes to checkboxes and
        /// sliders are dropped.
        /// </summary>
        private void cancelSmellsButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
