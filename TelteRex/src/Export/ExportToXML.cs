/*
 * Writes the analysis results as XML, either as one document for all checked projects or as one
 * document per checked project. Both forms write a SmellsAndMetrics root tagged with a DetectedBy
 * attribute, holding ClassMetrics, MethodMetrics, DesignSmells and ImplementationSmells sections
 * in that order. Each section helper looks up a project's AnalyzedProject by name, fetches the
 * matching list and writes one element per item. In the single-file form each section spans every
 * checked project, so items from different projects sit side by side with no project marker.
 */
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.MetricsNS;
using System;
using System.Collections.Generic;
using System.Xml;

namespace TelteRex.Export
{
    public class ExportToXML : IExport
    {
        /// <summary>
        /// isExportToOneFile picks the layout, and each path needs its own property: exportFileName
        /// for one file, folderPath for separate files. Each path throws ArgumentException when its
        /// property is null.
        /// </summary>
        public void export(ExportProperties exProperties)
        {
            if (exProperties.isExportToOneFile)
            {
                exportToSingleFile(exProperties);
            }
            else 
            {
                exportToSeparateFiles(exProperties);
            }
        }

        /// <summary>
        /// Writes one file per checked project into folderPath, named Wellarex_&lt;project
        /// name&gt;.xml. Every file has the same four sections that the single-file export
        /// produces.
        /// </summary>
        private void exportToSeparateFiles(ExportProperties exProperties)
        {
            if (exProperties.folderPath == null)
            {
                throw new ArgumentException();
            }

            // Unchecked projects produce no file at all.
            foreach (Projects aProject in exProperties.projectList)
            {
                if (aProject.isChecked)
                {
                    // A project name holding characters that are illegal in a path makes
                    // XmlWriter.Create throw.
                    using XmlWriter xmlWriter = XmlWriter.Create(System.IO.Path.Combine(exProperties.folderPath, "Wellarex_" + aProject.name + ".xml"));
                    xmlWriter.WriteStartDocument();
                    // Unlike the single-file path, this root element is not ended explicitly;
                    // WriteEndDocument closes any elements still open.
                    xmlWriter.WriteStartElement("SmellsAndMetrics");
                    xmlWriter.WriteAttributeString("DetectedBy", "Wellarex");
                    // Each start and end pair wraps one section; the helper called between them
                    // writes only child elements, never the section element itself.
                    xmlWriter.WriteStartElement("ClassMetrics");
                    exportClassMetricsPrj(aProject, xmlWriter, exProperties);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("MethodMetrics");
                    exportMethodMetricsPrj(aProject, xmlWriter, exProperties);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("DesignSmells");
                    exportSmellsPrj(aProject, xmlWriter, exProperties);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("ImplementationSmells");
                    exportImplSmellsPrj(aProject, xmlWriter, exProperties);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    // The writer is in a using declaration, so an exception thrown partway through
                    // still closes this file.
                    xmlWriter.Close();
                }

            }
        }

        /// <summary>
        /// Creates the file at exportFileName, replacing any existing file, and writes all four
        /// sections for all checked projects into it.
        /// </summary>
        private XmlWriter exportToSingleFile(ExportProperties exProperties)
        {
            if (exProperties.exportFileName == null)
            {
                throw new ArgumentException();
            }
            using XmlWriter xmlWriter = XmlWriter.Create(exProperties.exportFileName);
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("SmellsAndMetrics");
            xmlWriter.WriteAttributeString("DetectedBy", "Wellarex");
            exportClassMetrics(exProperties, xmlWriter);
            exportMethodMetrics(exProperties, xmlWriter);
            exportDesignSmells(exProperties, xmlWriter);
            exportImplementationSmells(exProperties, xmlWriter);
            // Ends the SmellsAndMetrics root explicitly before ending the document.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();
            return xmlWriter;
        }

        /// <summary>
        /// Puts the implementation smells of every checked project under a single
        /// ImplementationSmells element.
        /// </summary>
        private void exportImplementationSmells(ExportProperties exProperties, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ImplementationSmells");
            foreach (Projects aProject in exProperties.projectList)
            {
                if (aProject.isChecked)
                {
                    exportImplSmellsPrj(aProject, xmlWriter, exProperties);
                }

            }
            xmlWriter.WriteEndElement();
        }

        private void exportImplSmellsPrj(Projects prj, XmlWriter xmlWriter, ExportProperties exProperties)
        {
            AnalyzedProject aProject = getAnalyzedProject(prj.name, exProperties);
            List<ImplSmellItem> implSmellsList = aProject.getImplSmellList();
            exportImplSmellsPrj(xmlWriter, implSmellsList);
        }

        /// <summary>
        /// Each smell becomes an ImplementationSmell element with Name and Description children,
        /// plus an Entity child holding Namespace, Class, File and Method.
        /// </summary>
        private void exportImplSmellsPrj(XmlWriter xmlWriter, List<ImplSmellItem> smellsList)
        {
            foreach (ImplSmellItem item in smellsList)
            {
                xmlWriter.WriteStartElement("ImplementationSmell");
                xmlWriter.WriteElementString("Name", item.smellName);
                xmlWriter.WriteElementString("Description", item.description);
                xmlWriter.WriteStartElement("Entity");
                xmlWriter.WriteElementString("Namespace", item.namespaceName);
                xmlWriter.WriteElementString("Class", item.className);
                xmlWriter.WriteElementString("File", item.fileName);
                xmlWriter.WriteElementString("Method", item.methodName);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();


            }
        }


        private void exportMethodMetrics(ExportProperties exProperties, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("MethodMetrics");
            foreach (Projects aProject in exProperties.projectList)
            {
                if (aProject.isChecked)
                {
                    exportMethodMetricsPrj(aProject, xmlWriter, exProperties);
                }

            }
            xmlWriter.WriteEndElement();
        }


        private void exportMethodMetricsPrj(Projects prj, XmlWriter xmlWriter, ExportProperties exProperties)
        {
            AnalyzedProject aProject = getAnalyzedProject(prj.name, exProperties);
            List<MethodMetricsItem> methodMetricsList = aProject.getMethodMetricsList();
            exportMethodMetricsPrj( xmlWriter, methodMetricsList);
        }

        /// <summary>
        /// Method metrics go in attributes rather than child elements, one MethodMetric element per
        /// method, with the numbers written through ToString.
        /// </summary>
        private void exportMethodMetricsPrj(XmlWriter xmlWriter, List<MethodMetricsItem> metricsList)
        {
            foreach (MethodMetricsItem item in metricsList)
            {
                xmlWriter.WriteStartElement("MethodMetric");
                xmlWriter.WriteAttributeString("Name", item.name);
                xmlWriter.WriteAttributeString("CC", item.cc.ToString());
                xmlWriter.WriteAttributeString("LOC", item.loc.ToString());
                xmlWriter.WriteAttributeString("PC", item.pc.ToString());
                xmlWriter.WriteEndElement();
            }
        }

        private void exportClassMetrics(ExportProperties exProperties, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ClassMetrics");
            foreach (Projects aProject in exProperties.projectList)
            {
                if (aProject.isChecked)
                {
                    exportClassMetricsPrj(aProject, xmlWriter, exProperties);
                }
                    
            }
            xmlWriter.WriteEndElement();
        }

        private void exportDesignSmells(ExportProperties exProperties, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("DesignSmells");
            foreach (Projects aProject in exProperties.projectList)
            {
                if (aProject.isChecked)
                {
                    exportSmellsPrj(aProject, xmlWriter, exProperties);
                }
            }
            xmlWriter.WriteEndElement();
        }


        private void exportClassMetricsPrj(Projects prj, XmlWriter xmlWriter, ExportProperties exProperties)
        {
            AnalyzedProject aProject = getAnalyzedProject(prj.name, exProperties);
            List<ClassMetricsItem> classMetricsList = aProject.getClassMetricsList();
            exportClassMetricsPrj( xmlWriter, classMetricsList);
        }

        /// <summary>
        /// Writes one ClassMetric element per class with thirteen attributes: the name and twelve
        /// metric values.
        /// </summary>
        private void exportClassMetricsPrj(XmlWriter xmlWriter, List<ClassMetricsItem> metricsList)
        {
            foreach (ClassMetricsItem item in metricsList)
            {
                xmlWriter.WriteStartElement("ClassMetric");
                xmlWriter.WriteAttributeString("Name", item.name);
                xmlWriter.WriteAttributeString("DIT", item.dit.ToString());
                xmlWriter.WriteAttributeString("FANIN", item.fanIn.ToString());
                xmlWriter.WriteAttributeString("FANOUT", item.fanOut.ToString());
                xmlWriter.WriteAttributeString("LCOM", item.lcom.ToString());
                xmlWriter.WriteAttributeString("LOC", item.loc.ToString());
                xmlWriter.WriteAttributeString("NC", item.nc.ToString());
                xmlWriter.WriteAttributeString("NOF", item.nof.ToString());
                xmlWriter.WriteAttributeString("NOM", item.nom.ToString());
                xmlWriter.WriteAttributeString("NOP", item.nop.ToString());
                xmlWriter.WriteAttributeString("NOPF", item.nopf.ToString());
                xmlWriter.WriteAttributeString("NOPM", item.nopm.ToString());
                xmlWriter.WriteAttributeString("WMC", item.wmc.ToString());
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes abstraction, encapsulation, modularization and then hierarchy smells into the
        /// current DesignSmells element; this order of the four lists is the order in the output.
        /// </summary>
        private void exportSmellsPrj(Projects prj, XmlWriter xmlWriter, ExportProperties exPr)
        {
            AnalyzedProject aProject = getAnalyzedProject(prj.name, exPr);
            List<DesignSmellItem> designSmellList = aProject.getAbstractionSmellList();
            exportSmells(xmlWriter, designSmellList);
            designSmellList = aProject.getEncapsulationSmellList();
            exportSmells(xmlWriter, designSmellList);
            designSmellList = aProject.getModularizationSmellList();
            exportSmells(xmlWriter, designSmellList);
            designSmellList = aProject.getHierarchySmellList();
            exportSmells(xmlWriter, designSmellList);
        }

        /// <summary>
        /// Returns the first analyzed project whose projectName equals prjName exactly, using
        /// string.Equals, which is ordinal and case-sensitive. Returns null when none matches.
        /// </summary>
        private AnalyzedProject getAnalyzedProject(string prjName, ExportProperties exPr)
        {
            foreach (AnalyzedProject aProject in exPr.analyzedProjectList)
            {
                if (aProject.projectName.Equals(prjName))
                {
                    return aProject;
                }
            }
            return null;
        }

        /// <summary>
        /// Key is the smell name with spaces removed, e.g. Missing Hierarchy gives
        /// MissingHierarchy. Description joins the quoted name, the cause description and the
        /// instances text, with nothing inserted between the cause text and the instances, so any
        /// spacing there has to come from the cause description.
        /// </summary>
        private static void exportSmells(XmlWriter xmlWriter, List<DesignSmellItem> smellsList)
        {
            foreach (DesignSmellItem item in smellsList)
            {
                xmlWriter.WriteStartElement("DesignSmell");
                xmlWriter.WriteAttributeString("Key", item.smellName.Replace(" ", ""));
                xmlWriter.WriteElementString("Name", item.smellName);
                xmlWriter.WriteElementString("Description", "\"" + item.smellName + "\" design smell: " + SmellConstants.getSmellCauseDescription(item.cause) + item.instances);
                xmlWriter.WriteStartElement("Entity");
                xmlWriter.WriteElementString("Namespace", item.namespaceName);
                xmlWriter.WriteElementString("Class", item.className);
                xmlWriter.WriteElementString("File", item.fileName);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
        }
	}
}
