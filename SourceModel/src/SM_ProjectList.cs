/*
 * Owns the list of projects under analysis. createProject builds each project with a
 * back-reference to this list and registers it, so projects reach their siblings through
 * getAllProjectList, which returns the live list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SourceModel
{
    public class SM_ProjectList
    {
        List<SM_Project> allProjects = new List<SM_Project>();
        public SM_Project createProject(string projectName)
        {
            SM_Project project = new SM_Project(projectName, this);
            allProjects.Add(project);

            return project;
        }

        public void removeProject(SM_Project project)
        {
            allProjects.Remove(project);
        }

        internal List<SM_Project> getAllProjectList()
        {
            return allProjects;
        }
    }
}
