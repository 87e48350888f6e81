/*
 * Entity Framework context for the quiz tables that also seeds the two type lookup tables and
 * deletes entities together with the rows that point to them. CascadeDeleteQuiz calls
 * CascadeDeleteQuestion for each question, which calls CascadeDeleteOption for each option, so
 * dependents are marked before their parents. The delete methods only mark entities as removed and
 * rely on the caller's SaveChanges, while FillDbDictionaries saves by itself.
 */
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using QuabeNia.QuizEngine.Model;

namespace QuabeNia.QuizEngine
{
    public class QuizContext : DbContext
    {

        /// <summary>
        /// With contextOwnsConnection set to true, disposing the context also disposes the
        /// connection.
        /// </summary>
        public QuizContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        { }


        public DbSet<Model.Quiz> Quizes { get; set; }

        public DbSet<QuizQuestion> Questions { get; set; }

        public DbSet<QuizOption> Options { get; set; }

        public DbSet<QuizResult> Results { get; set; }

        public DbSet<QuizAnswer> Answers { get; set; }

        public DbSet<QuizAnswerSet> AnswerSets { get; set; }

        public DbSet<QuizOptionType> OptionTypes { get; set; }
        public DbSet<QuizQuestionType> QuestionTypes { get; set; }

        /// <summary>
        /// Insert dictionary values into DB. You should call it in all tests before any database modification
        /// </summary>
        public void FillDbDictionaries()
        {
            // Existing ids are loaded once, so each check is an in-memory Contains, and running
            // the method again adds nothing.
            var existQuestionTypeIds = QuestionTypes.Select(qt => qt.IdQuizQuestionType).ToList();
            if (!existQuestionTypeIds.Contains(QuizQuestionType.QuizQuestionTypeOneAnswer.IdQuizQuestionType))
            {
                QuestionTypes.Add(Model.QuizQuestionType.QuizQuestionTypeOneAnswer);
            }
            if (!existQuestionTypeIds.Contains(QuizQuestionType.QuizQuestionTypeMultipleAnswer.IdQuizQuestionType))
            {
                QuestionTypes.Add(Model.QuizQuestionType.QuizQuestionTypeMultipleAnswer);
            }

            var existOptionTypeIds = OptionTypes.Select(ot => ot.IdQuizOptionType).ToList();
            if (!existOptionTypeIds.Contains(QuizOptionType.QuizOptionTypePredefined.IdQuizOptionType))
            {
                OptionTypes.Add(QuizOptionType.QuizOptionTypePredefined);
            }
            if (!existOptionTypeIds.Contains(QuizOptionType.QuizOptionTypeCustom.IdQuizOptionType))
            {
                OptionTypes.Add(QuizOptionType.QuizOptionTypeCustom);
            }
            // Saves the added rows together with any other pending changes this context tracks.
            this.SaveChanges();
        }

        /// <summary>
        /// Remove option and all FK on it
        /// </summary>
        /// <param name="option"></param>
        public void CascadeDeleteOption(QuizOption option)
        {
            // Matches are copied with ToList before removal, so the loop does not enumerate a
            // query while its results are being marked deleted.
            var answerSet = AnswerSets.Where(q => q.IdQuizOption == option.IdQuizOption);
            //Remove all AnswerSet
            foreach (var item in answerSet.ToList())
            {
                this.AnswerSets.Remove(item);
            }

            Options.Remove(option);
        }

        /// <summary>
        /// Remove questions and all FK on it
        /// </summary>
        /// <param name="question"></param>
        public void CascadeDeleteQuestion(QuizQuestion question)
        {
            //Remove all Options
            foreach (var item in question.Options.ToList())
            {
                CascadeDeleteOption(item);
            }
            // Answers on the question are removed after its options, and the question itself is
            // removed last.
            var answers = Answers.Where(q => q.IdQuizQuestion == question.IdQuizQuestion);
            //Remove all Answers
            foreach (var item in answers.ToList())
            {
                this.Answers.Remove(item);
            }

            Questions.Remove(question);
        }

         
        /// <summary>
        /// Remove quiz and all FK on it
        /// </summary>
        /// <param name="quiz"></param>
        public void CascadeDeleteQuiz(Quiz quiz)
        {
            //Remove all Questions
            foreach (var item in quiz.Questions.ToList())
            {
                CascadeDeleteQuestion(item);
            }
            //Remove all Results
            var results = Results.Where(q => q.IdQuiz == quiz.IdQuiz);
            // Results are matched by IdQuiz through the database query, not taken from
            // quiz.Results, and are copied before removal.
            foreach (var item in results.ToList())
            {
                this.Results.Remove(item);
            }

            // Example: for a quiz with 2 questions of 3 options each, this marks the 6 options
            // with their answer sets, then the answers, then the results, and finally the quiz.
            Quizes.Remove(quiz);
        }
    }
}
