using System;
using System.Collections.Generic;
using System.Linq;
using IxviDor.Atomics;

namespace IxviDor.Molecules.MachineLearning
{
    /// <summary>
    /// The settings of a NeuroEvolutionaryAlgorithm run.
    /// </summary>
    public class EAParameters
    {
        public int IndividualSize;
        public int PopulationSize;
        public int GenerationsNumber;
        /// <summary>Probability that a gene of a child is mutated.</summary>
        public float MutationRate;
        /// <summary>Standard deviation of the Gaussian noise a mutation adds.</summary>
        public float MutationStep;
    }

    public class Individual
    {
        public List<float> Genes;
        public float Fitness;
    }

    /// <summary>
    /// A real-coded evolutionary algorithm that minimises FitnessFunction (lower is
    /// better): tournament selection, uniform crossover and Gaussian mutation, the best
    /// individual kept from one generation to the next.
    /// </summary>
    public class NeuroEvolutionaryAlgorithm
    {
        private Random rand = new Random();

        public ObjectiveFunction FitnessFunction { get; set; }

        public LayeredNeuralNetwork NeuralNetwork { get; set; }

        /// <summary>
        /// Stats of the population's fitness, one per generation.
        /// </summary>
        public List<Stats> FitnessStats { get; private set; }

        /// <summary>
        /// The individual of the lowest fitness seen.
        /// </summary>
        public Individual BestIndividual { get; private set; }

        public void Run(EAParameters ps)
        {
            FitnessStats = new List<Stats>();
            BestIndividual = null;

            List<Individual> population = new List<Individual>();
            for (int ii = 0; ii < ps.PopulationSize; ++ii)
            {
                population.Add(new Individual { Genes = Enumerable.Range(0, ps.IndividualSize).Select(g => (float)(2 * rand.NextDouble() - 1)).ToList() });
            }

            for (int gen = 0; gen < ps.GenerationsNumber; ++gen)
            {
                foreach (Individual ind in population)
                {
                    ind.Fitness = FitnessFunction(ind.Genes.ToArray());
                    if (BestIndividual == null || ind.Fitness < BestIndividual.Fitness)
                    {
                        BestIndividual = ind;
                    }
                }
                FitnessStats.Add(population.Select(ind => ind.Fitness).ToArray().CalculateStats());

                List<Individual> next = new List<Individual> { BestIndividual };
                while (next.Count < ps.PopulationSize)
                {
                    Individual a = Select(population);
                    Individual b = Select(population);
                    List<float> genes = a.Genes.Select((g, ii) => rand.Next(2) == 0 ? g : b.Genes[ii]).ToList();
                    for (int ii = 0; ii < genes.Count; ++ii)
                    {
                        if (rand.NextDouble() < ps.MutationRate)
                        {
                            genes[ii] += ps.MutationStep * Gaussian();
                        }
                    }
                    next.Add(new Individual { Genes = genes });
                }
                population = next;
            }
        }

        private Individual Select(List<Individual> population)
        {
            Individual a = population[rand.Next(population.Count)];
            Individual b = population[rand.Next(population.Count)];
            return b.Fitness < a.Fitness ? b : a;
        }

        private float Gaussian()
        {
            return (float)(Math.Sqrt(-2 * Math.Log(1 - rand.NextDouble())) * Math.Cos(2 * Math.PI * rand.NextDouble()));
        }
    }
}
